/*
 * Holds a texture coordinate of up to three floats, with w set to 0 by the two-argument
 * constructor. A value counts as valid only while none of its components is NaN.
 */
using QUADATO.Harness.MathLib.Extensions;

namespace QUADATO.Harness.MathLib.DataHolders
{
	public struct TCoord
	{
		public const int SIZE = 3;

		public float u, v, w;

		public TCoord(float u, float v)
			: this(u, v, 0.0f)
		{
		}

		public TCoord(float u, float v, float w)
		{
			this.u = u;
			this.v = v;
			this.w = w;
		}

		public override string ToString()
		{
			return IsValid()
				? string.Format("u={0} v={1} w={2}", u, v, w)
				: "Invalid";
		}

		public bool IsValid()
		{
			return !IsNaN();
		}

		/// <summary>
		/// Infinite components still count as valid; only NaN fails.
		/// </summary>
		public bool IsNaN()
		{
			return float.IsNaN(u) || float.IsNaN(v) || float.IsNaN(w);
		}

		public void Set(float u, float v, float w)
		{
			this.u = u;
			this.v = v;
			this.w = w;
		}
		
		
	}
}
