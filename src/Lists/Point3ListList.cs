/*
 * A serializable list of point lists with building from nested sequences, flattening, per-list
 * transformation and conversion to jagged arrays; each of these operations returns a new
 * container.
 */
using QUADATO.Harness.Common.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUADATO.Harness.MathLib.Lists
{
	[Serializable]
	[SerializedClass("p3listlist")]
	public class Point3ListList : List<Point3List>
	{
		public Point3ListList()
		{
		}

		public Point3ListList(IEnumerable<Point3List> pts)
			: base(pts)
		{
		}

		public Point3ListList(int capacity)
			: base(capacity)
		{
		}

		public static Point3ListList FromIEList(IEnumerable<IEnumerable<Point3>> pts)
		{
			Point3ListList point3ListList = new Point3ListList();
			foreach (IEnumerable<Point3> pt3List in pts)
				point3ListList.Add(new Point3List(pt3List));
			return point3ListList;
		}

		public Point3List Flatten()
		{
			// Joins the inner lists in order, keeping any point repeated where one list ends and
			// the next begins.
			Point3List point3List = new Point3List();
			foreach (Point3List pt3List in this)
				point3List.AddRange(pt3List);
			return point3List;
		}

		public Point3ListList Transform(Matrix4 transform)
		{
			// Each inner list goes through ToTransformed, so the original inner lists are left
			// untouched.
			Point3ListList point3ListList = new Point3ListList(this.Count);
			foreach (Point3List point3List in this)
				point3ListList.Add(point3List.ToTransformed(transform));
			return point3ListList;
		}

		public Point3[][] ToPoint3ArrayArray() => this.Select<Point3List, Point3[]>(a => a.ToArray()).ToArray<Point3[]>();
	}
}
