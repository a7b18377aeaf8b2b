/*
 * A serializable pair of horizontal and vertical text alignments that computes an anchor point
 * inside a rectangle. Default is centre and middle, and Invalid uses None on both axes.
 * GetTextPosition returns Point3.Invalid whenever either axis has no matching case.
 */
using QUADATO.Harness.Common.Persistence;
using System;

namespace QUADATO.Harness.MathLib.Styling
{
	[Serializable]
	[SerializedClass("flexalign")]
	public struct FlexLocation : IEquatable<FlexLocation>
	{
		[Serialized("ha")]
		public TxtHLocation HLocation;

		[Serialized("va")]
		public TxtVLocation VLocation;

		public static readonly FlexLocation Default = new FlexLocation(TxtHLocation.Center, TxtVLocation.Middle);

		public static readonly FlexLocation Invalid = new FlexLocation(TxtHLocation.None, TxtVLocation.None);

		/// <summary>
		/// Valid only when neither axis is None.
		/// </summary>
		public bool IsValid => this.HLocation != TxtHLocation.None && this.VLocation != TxtVLocation.None;

		public FlexLocation(TxtHLocation hLocation, TxtVLocation vLocation)
		{
			this.HLocation = hLocation;
			this.VLocation = vLocation;
		}

		/// <summary>
		/// Takes x from the left edge, centre or right edge and y from the bottom, middle or top,
		/// always with z 0. With useOffset, edge positions move inward by a tenth of the
		/// rectangle's width or height, and centred positions stay put. For corners (0,0) and
		/// (100,50), Left and Top with the offset give (10, 45, 0).
		/// </summary>
		public Point3 GetTextPosition(Point3 left_bottom, Point3 right_top, bool useOffset)
		{
			float xOffset = !useOffset ? 0.0f : (right_top.X - left_bottom.X) / 10f;
			float yOffset = !useOffset ? 0.0f : (right_top.Y - left_bottom.Y) / 10f;
			switch (this.HLocation)
			{
				case TxtHLocation.Left:
					switch (this.VLocation)
					{
						case TxtVLocation.Bottom:
							return new Point3(left_bottom.X + xOffset, left_bottom.Y + yOffset, 0f);
						case TxtVLocation.Middle:
							return new Point3(left_bottom.X + xOffset, (left_bottom.Y + right_top.Y) / 2f, 0f);
						case TxtVLocation.Top:
							return new Point3(left_bottom.X + xOffset, right_top.Y - yOffset, 0f);
					}
					// Reached when VLocation matches no case, such as None, and falls through to
					// the invalid result.
					break;
				case TxtHLocation.Center:
					switch (this.VLocation)
					{
						case TxtVLocation.Bottom:
							return new Point3((left_bottom.X + right_top.X) / 2f, left_bottom.Y + yOffset, 0f);
						case TxtVLocation.Middle:
							return new Point3((left_bottom.X + right_top.X) / 2f, (left_bottom.Y + right_top.Y) / 2f, 0f);
						case TxtVLocation.Top:
							return new Point3((left_bottom.X + right_top.X) / 2f, right_top.Y - yOffset, 0f);
					}
					break;
				case TxtHLocation.Right:
					switch (this.VLocation)
					{
						case TxtVLocation.Bottom:
							return new Point3(right_top.X - xOffset, left_bottom.Y + yOffset, 0f);
						case TxtVLocation.Middle:
							return new Point3(right_top.X - xOffset, (left_bottom.Y + right_top.Y) / 2f, 0f);
						case TxtVLocation.Top:
							return new Point3(right_top.X - xOffset, right_top.Y - yOffset, 0f);
					}
					break;
			}
			// Returned for any HLocation or VLocation combination not handled above, including
			// None on either axis.
			return Point3.Invalid;
		}

		public override string ToString() => this.HLocation.ToString() + "; " + this.VLocation.ToString();

		public bool Equals(FlexLocation other) => other.HLocation == this.HLocation && other.VLocation == this.VLocation;
	}
}
