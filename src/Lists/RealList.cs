/*
 * A serializable list of floats; the params constructor passes its array on as a sequence, so
 * RealList(1f, 2f) holds two values.
 */
using QUADATO.Harness.Common.Persistence;
using System;
using System.Collections.Generic;

namespace QUADATO.Harness.MathLib.Lists
{
	[Serializable]
	[SerializedClass("realList")]
	public class RealList : List<float>
	{
		public RealList()
		{
		}

		public RealList(params float[] reals)
			: this((IEnumerable<float>) reals)
		{
		}

		public RealList(IEnumerable<float> reals)
			: base(reals)
		{
		}
	}
}
