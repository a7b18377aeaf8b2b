/*
 * A serializable font description that converts to a System.Drawing font and is changed through
 * Change methods that return modified copies. A font is valid when it has a non-empty family name
 * and a positive size, and CorrectIvalidFont fills either gap from Default. The width factor and
 * unit are stored privately and carried over by the copy constructor. Only the width factor takes
 * part in equality.
 */
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Utils;
using System;
using System.Drawing;

namespace QUADATO.Harness.MathLib.Styling
{
	[Serializable]
	[SerializedClass("flexfont")]
	public struct FlexFont : IEquatable<FlexFont>
	{
		[Serialized("fname")]
		public string FamilyName;

		[Serialized("size")]
		public float Size;

		[Serialized("bold")]
		public bool Bold;

		[Serialized("ital")]
		public bool Italic;

		[Serialized("undr")]
		public bool Underlined;

		[Serialized("wFac")]
		private float _widthFactor;

		[Serialized("unit")]
		private FontSizeUnit _unit;

		public static readonly FlexFont Default = new FlexFont("Arial", 14f);

		/// <summary>
		/// The zeroed struct has a null family and size 0, and its stored width factor of 0 reads
		/// back as 1.
		/// </summary>
		public static FlexFont Invalid => new FlexFont();

		public static FlexFont CorrectIvalidFont(FlexFont flexFont)
		{
			// The family is repaired first and written back to flexFont, so the size repair builds
			// on it. A font with a null family and size 0 comes back with Default's family and
			// size and keeps its other fields.
			FlexFont corrected = new FlexFont(flexFont);
			if (!flexFont.HasValidFamily())
				corrected = flexFont = flexFont.ChangeFamilyName(FlexFont.Default.FamilyName);
			if (!flexFont.HasValidSize())
				corrected = flexFont.ChangeSize(FlexFont.Default.Size);
			return corrected;
		}

		public FlexFont(string familyName, float size)
			: this(familyName, size, false, false, false)
		{
		}

		public FlexFont(string familyName, float size, bool bold, bool italic, bool underlined)
		{
			this.FamilyName = familyName;
			this.Size = size;
			this.Bold = bold;
			this.Italic = italic;
			this.Underlined = underlined;
			// Every plain constructor starts with a width factor of 1 and the default unit.
			this._widthFactor = 1f;
			this._unit = FontSizeUnit.Default;
		}

		public FlexFont(System.Drawing.Font prototypeFont)
			: this(prototypeFont.FontFamily.Name, prototypeFont.Size, prototypeFont.Bold, prototypeFont.Italic, prototypeFont.Underline)
		{
		}

		public FlexFont(FlexFont prototypeFont)
			: this(prototypeFont.FamilyName, prototypeFont.Size, prototypeFont.Bold, prototypeFont.Italic, prototypeFont.Underlined)
		{
			// The width factor is read through its getter, so a stored 0 becomes 1 in the copy.
			this._widthFactor = prototypeFont.WidthFactor;
			this._unit = prototypeFont.Unit;
		}

		public float WidthFactor
		{
			// A stored value of zero or below reads as 1, and the setter stores the absolute
			// value, so setting -2 gives 2 and setting 0 reads as 1.
			get => this._widthFactor > 0.0 ? this._widthFactor : 1f;
			set => this._widthFactor = MathUtils.Abs(value);
		}

		public FontSizeUnit Unit
		{
			get => this._unit;
			set => this._unit = value;
		}

		/// <summary>
		/// Width factor and unit are not included.
		/// </summary>
		public override string ToString() => this.FamilyName + "; " + this.Size.ToString() + "; " + this.Bold.ToString() + "; " + this.Italic.ToString() + "; " + this.Underlined.ToString();

		public System.Drawing.Font GetFont()
		{
			// Style flags are combined bitwise; if creating the font throws, the system default
			// font is returned, so the caller gets a font that may not match this description.
			FontStyle fontStyle = FontStyle.Regular;
			if (this.Bold)
				fontStyle |= FontStyle.Bold;
			if (this.Italic)
				fontStyle |= FontStyle.Italic;
			if (this.Underlined)
				fontStyle |= FontStyle.Underline;
			try
			{
				return new System.Drawing.Font(this.FamilyName, this.Size, fontStyle);
			}
			catch (Exception)
			{
				return SystemFonts.DefaultFont;
			}
		}

		public bool IsValid() => this.HasValidFamily() && this.HasValidSize();

		public bool HasValidFamily() => !string.IsNullOrEmpty(this.FamilyName);

		public bool HasValidSize() => this.Size > 0.0;

		/// <summary>
		/// Each Change method copies this struct, sets one field on the copy and returns it,
		/// leaving the original unchanged.
		/// </summary>
		public FlexFont ChangeBold(bool value)
		{
			FlexFont flexFont = this;
			flexFont.Bold = value;
			return flexFont;
		}

		public FlexFont ChangeItalic(bool value)
		{
			FlexFont flexFont = this;
			flexFont.Italic = value;
			return flexFont;
		}

		public FlexFont ChangeUnderlined(bool value)
		{
			FlexFont flexFont = this;
			flexFont.Underlined = value;
			return flexFont;
		}

		public FlexFont ChangeSize(float value)
		{
			FlexFont flexFont = this;
			flexFont.Size = value;
			return flexFont;
		}

		public FlexFont ChangeFamilyName(string value)
		{
			FlexFont flexFont = this;
			flexFont.FamilyName = value;
			return flexFont;
		}

		/// <summary>
		/// Family, size and style flags must match exactly and the width factor within a tolerance,
		/// while Unit is not compared.
		/// </summary>
		public bool Equals(FlexFont other) => other.FamilyName == this.FamilyName && other.Size == this.Size && other.Bold == this.Bold && other.Italic == this.Italic && other.Underlined == this.Underlined && this.WidthFactor.EqualsWithEps(other.WidthFactor);
	}
}
