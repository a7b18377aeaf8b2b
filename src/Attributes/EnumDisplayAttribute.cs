/*
 * Marks an element with a DisplayOnUi flag. The flag is true unless the constructor argument or
 * the setter makes it false.
 */
using System;

namespace QUADATO.Harness.MathLib.Attributes
{
	public class EnumDisplayAttribute : Attribute
	{
		private bool _displayOnUi = true;

		public bool DisplayOnUi
		{
			get { return this._displayOnUi; }

			set { this._displayOnUi = value; }
		}

		public EnumDisplayAttribute()
		{
			this._displayOnUi = true;
		}

		public EnumDisplayAttribute(bool displayOnUi)
		{
			this._displayOnUi = displayOnUi;
		}
	}
}
