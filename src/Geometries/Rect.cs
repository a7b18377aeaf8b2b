using System;
using System.Linq;

namespace QUADATO.Harness.MathLib.Geometries
{
	public struct Rect
	{
		public float left;
		public float top;
		public float right;
		public float bottom;

		public static readonly Rect Zero = new Rect(0f, 0f, 0f, 0f);

		public static readonly Rect Invalid = new Rect(float.NaN, float.NaN, float.NaN, float.NaN);

		/// <summary>
		/// Constructs a rectangle given its left, top, right and bottom coordinates
		/// </summary>
		/// <param name="left">Left coordinate</param>
		/// <param name="top">Top coordinate</param>
		/// <param name="right">right coordinate</param>
		/// <param name="bottom">Bottom coordinate</param>
		public Rect(float left, float top, float right, float bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;

		}

		/// <summary>
		/// Constructs a rectangle given its left-top and right-bottom corners
		/// </summary>
		/// <param name="leftTop">left-top corner</param>
		/// <param name="rightBottom">right-bottom corner</param>
		public Rect(Point2 leftTop, Point2 rightBottom)
		{
			this.left = leftTop.x;
			this.top = leftTop.y;
			this.right = rightBottom.x;
			this.bottom = rightBottom.y;
		}


		#region Methods
		/// <summary>
		/// Returns the left-top corner
		/// </summary>
		public Point2 LeftTop
		{
			get { return new Point2(left, top); }
			set
			{
				left = value.x;
				top = value.y;
			}
		}

		/// <summary>
		/// Returns the right-down corner
		/// </summary>
		public Point2 RightBottom
		{
			get { return new Point2(right, bottom); }
			set
			{
				right = value.x;
				bottom = value.y;
			}
		}


		/// <summary>
		/// Returns the min corner
		/// For the convenience of using Rectangles that could be invalid
		/// </summary>
		public Point2 Min
		{
			get
			{
				return new Point2(
					Math.Min(left, right),
					Math.Min(top, bottom));
			}
		}

		/// <summary>
		/// Returns the max corner
		/// For the convenience of using Rectangles that could be invalid
		/// </summary>
		public Point2 Max
		{
			get
			{
				return new Point2(
					Math.Max(left, right),
					Math.Max(top, bottom));
			}
		}


		/// <summary>
		/// Tells if the object is Valid.
		/// </summary>
		/// <returns>TRUE if valid, FALSE otherwise</returns>
		public bool IsValid()
		{
			return !IsNaN();
		}

		/// <summary>
		/// Tells if the rect is a NaN rect.
		/// </summary>
		/// <returns></returns>
		public bool IsNaN()
		{
			return float.IsNaN(left)
				|| float.IsNaN(top)
				|| float.IsNaN(right)
				|| float.IsNaN(bottom);
		}

		/// <summary>
		/// Tells if this is an empty (zero size) rectangle
		/// </summary>
		/// <returns></returns>
		public bool IsEmpty()
		{
			return Min == Max;
		}

		/// <summary>
		/// tells if the rectangle is empty with given tolerance
		/// </summary>
		/// <returns></returns>
		public bool IsEmpty(float tolerance)
		{
			return new Vector3((Point3)Min, (Point3)Max).Length < tolerance;
		}

		/// <summary>
		/// Returns a string representing this instance.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (IsValid())
				return String.Format("[left={0} top={1} right={2} bottom={3}]", left, top, right, bottom);
			else
				return "Invalid";
		}

		#endregion

	}
}
