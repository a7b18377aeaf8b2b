/*
 * A serializable list of 2D points with conversions to a flat float array and to 3D points, and a
 * Clone that fills a new list.
 */
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Attributes;
using System;
using System.Collections.Generic;

namespace QUADATO.Harness.MathLib.Lists
{
	[BinSer(BinSerAttribute.POINT2List)]
	[Serializable]
	[SerializedClass("p2l")]
	public class Point2List : List<Point2>
	{
		public Point2List()
		{
		}

		public Point2List(int capacity)
			: base(capacity)
		{
		}

		public Point2List(IEnumerable<Point2> pts)
			: base(pts)
		{
		}

		public float[] ToRealArray()
		{
			// Coordinates are interleaved in x, y pairs, so the points (1,2) and (3,4) give [1, 2,
			// 3, 4].
			float[] reals = new float[2 * this.Count];
			for (int index = 0; index < this.Count; ++index)
			{
				reals[index * 2] = this[index].x;
				reals[index * 2 + 1] = this[index].y;
			}
			return reals;
		}

		public Point3List ToPoint3List()
		{
			Point3List point3List = new Point3List();
			foreach (Point2 pt2 in this)
				point3List.Add(new Point3(pt2));
			return point3List;
		}

		public void Add(float i, float j) => this.Add(new Point2(i, j));

		/// <summary>
		/// Builds a new list holding the same elements in the same order.
		/// </summary>
		public Point2List Clone()
		{
			Point2List point2List = new Point2List();
			foreach (Point2 point2 in this)
				point2List.Add(point2);
			return point2List;
		}
	}
}
