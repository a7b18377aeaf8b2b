/*
 * Adds LINQ-style helpers for points and boxes: merging boxes, filtering out invalid points,
 * wrapping sequences in the library's list types, transforming points by a matrix, and computing
 * an axis-aligned bounding box.
 */
using System.Collections.Generic;
using System.Linq;

using QUADATO.Harness.MathLib.Geometries;
using QUADATO.Harness.MathLib.Lists;

namespace QUADATO.Harness.MathLib.Extensions
{
	public static class EnumerableExtension
	{
		public static Box Sum(this IEnumerable<Box> boxes)
		{
			// An empty sequence returns Box.Invalid unchanged.
			var box = Box.Invalid;
			foreach (var bx in boxes)
			{
				box.Add(bx);
			}
			return box;
		}

		public static IEnumerable<Point3> ValidOnly(this IEnumerable<Point3> pts)
		{
			return pts.Where(p => p.IsValid());
		}

		public static Point3List ToPoint3List(this IEnumerable<Point3> pts)
		{
			return new Point3List(pts);
		}

		public static Point2List ToPoint2List(this IEnumerable<Point3> pts)
		{
			return new Point2List(pts.Select(point => point.ToPoint2()));
		}

		public static RealList ToRealList(this IEnumerable<float> reals)
		{
			return new RealList(reals);
		}

		public static IEnumerable<Point3> Transform(this IEnumerable<Point3> points, Matrix4 matrix)
		{
			// Evaluation is deferred: each point is multiplied only when the result is enumerated.
			return points.Select(p => matrix * p);
		}

		public static Box GetBoundingBox(this IEnumerable<Point3> points)
		{
			// The input is materialized once so that Count and indexing do not enumerate the
			// source again.
			var pointsList = points as IList<Point3> ?? points.ToList();
			if (pointsList.Count == 0)
			{
				// Unlike Sum, an empty input gives Box.Zero here, not an invalid box.
				return Box.Zero;
			}
			var mi = pointsList[0];
			var ma = pointsList[0];
			// The first point seeds both corners; for example, (1,5,0) and (3,2,4) give min
			// (1,2,0) and max (3,5,4).
			foreach (var p in pointsList.Skip(1))
			{
				if (mi.x > p.x) mi.x = p.x;
				if (mi.y > p.y) mi.y = p.y;
				if (mi.z > p.z) mi.z = p.z;
				if (ma.x < p.x) ma.x = p.x;
				if (ma.y < p.y) ma.y = p.y;
				if (ma.z < p.z) ma.z = p.z;
			}
			return new Box(mi, ma);
		}
	}
}
