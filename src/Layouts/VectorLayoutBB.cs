/*
 * Measures each item by the axis-aligned box that encloses its bounding box after its rotation is
 * applied, so a rotated item takes up its rotated extent along the layout direction.
 */
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Geometries;
using System.Collections.Generic;

namespace QUADATO.Harness.MathLib.Layouts
{
	public class VectorLayoutBB : VectorLayout
	{
		public VectorLayoutBB(Vector3 direction, Point3 layoutOrigin)
			: base(direction, layoutOrigin)
		{
		}

		protected override float GetItemDepth(LayoutItem li) => VectorLayoutBB.ComputeOuterAABB(li.BoundingBox, li.Rotation).Depth;

		protected override float GetItemHeight(LayoutItem li) => VectorLayoutBB.ComputeOuterAABB(li.BoundingBox, li.Rotation).Height;

		protected override float GetItemWidth(LayoutItem li) => VectorLayoutBB.ComputeOuterAABB(li.BoundingBox, li.Rotation).Width;

		/// <summary>
		/// Rotates all eight corners of the box and takes the bounding box of the results; each of
		/// the three getters repeats this, so the box is rebuilt three times for every item placed.
		/// </summary>
		private static Box ComputeOuterAABB(Box bbox, Vector3 rotation)
		{
			Matrix4 fromRotation = Matrix4.FromRotation(rotation);
			List<Point3> pointList = new List<Point3>(8);
			for (int index = 0; index < 8; ++index)
				pointList.Add(bbox[index]);
			return pointList.Transform(fromRotation).GetBoundingBox();
		}
	}
}
