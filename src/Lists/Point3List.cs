/*
 * A serializable list of 3D points with conversions, matrix transformation, length, averaging and
 * comparison by Math3D.PointEqual. GetHashCode combines the element hashes with XOR. The static
 * helpers walk any IPoint3 sequence as a polyline, either to measure it or to cut it off after a
 * given distance.
 */
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Attributes;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Interpolation;
using QUADATO.Harness.MathLib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUADATO.Harness.MathLib.Lists
{
	[BinSer(BinSerAttribute.POINT3List)]
	[Serializable]
	[SerializedClass("p3list")]
	public class Point3List : List<Point3>
	{
		public Point3List()
		{
		}

		public Point3List(params Point3[] pts)
			: this((IEnumerable<Point3>) pts)
		{
		}

		public Point3List(IEnumerable<Point3> pts)
			: base(pts)
		{
		}

		public Point3List(int capacity)
			: base(capacity)
		{
		}

		public float[] ToRealArray()
		{
			// Coordinates are interleaved in x, y, z triples, three floats per point.
			float[] reals = new float[3 * this.Count];
			for (int index = 0; index < this.Count; ++index)
			{
				reals[index * 3] = this[index].x;
				reals[index * 3 + 1] = this[index].y;
				reals[index * 3 + 2] = this[index].z;
			}
			return reals;
		}

		public Point2List ToPoint2List()
		{
			Point2List point2List = new Point2List(this.Count);
			foreach (Point3 pt3 in this)
				point2List.Add(new Point2(pt3));
			return point2List;
		}

		public List<PolycylinderPoint> ToPolycylinderPoints()
		{
			List<PolycylinderPoint> polycylinderPointList = new List<PolycylinderPoint>(this.Count);
			foreach (Point3 pt in this)
				polycylinderPointList.Add(new PolycylinderPoint(pt));
			return polycylinderPointList;
		}

		public Point3List Clone()
		{
			Point3List point3List = new Point3List(this.Count);
			foreach (Point3 point3 in this)
				point3List.Add(point3);
			return point3List;
		}

		/// <summary>
		/// Returns a new list with each point multiplied by the matrix; this list is left
		/// unchanged.
		/// </summary>
		public Point3List ToTransformed(Matrix4 transform)
		{
			Point3List point3List = new Point3List(this.Count);
			foreach (Point3 point3 in this)
				point3List.Add(transform * point3);
			return point3List;
		}

		public override int GetHashCode()
		{
			// XOR makes the hash independent of point order; an empty list hashes to 0, and a
			// point hash that appears twice cancels out.
			int hash = 0;
			foreach (Point3 point3 in this)
				hash ^= point3.GetHashCode();
			return hash;
		}

		public bool AreAllPointsSame()
		{
			// Empty and single-point lists count as all the same; otherwise every point is
			// compared with the first.
			if (this.Count > 0)
			{
				Point3 a = this[0];
				for (int index = 1; index < this.Count; ++index)
				{
					if (!Math3D.PointEqual(a, this[index]))
						return false;
				}
			}
			return true;
		}

		public double ComputeLength() => Point3List.ComputeLength(this.Cast<IPoint3>());

		public Point3 Average()
		{
			Point3 average = Point3.Zero;
			// An empty list returns Point3.Zero instead of dividing by a count of zero; for
			// example, (0,0,0) and (2,4,6) average to (1,2,3).
			if (this.Count == 0)
				return average;
			for (int index = 0; index < this.Count; ++index)
			{
				average.X += this[index].X;
				average.Y += this[index].Y;
				average.Z += this[index].Z;
			}
			average.X = average.X / this.Count;
			average.Y = average.Y / this.Count;
			average.Z = average.Z / this.Count;
			return average;
		}

		public override bool Equals(object obj)
		{
			// Equal only to another Point3List with the same count whose points match pairwise, in
			// order, under Math3D.PointEqual.
			return obj is Point3List plist && plist.Count == this.Count && Enumerable.Range(0, this.Count).All<int>(i => Math3D.PointEqual(this[i], plist[i]));
		}

		/// <summary>
		/// Yields every vertex reached within dist and then one point from ComputeRelative where
		/// the distance runs out. The first pass measures the first point against itself, so that
		/// point is yielded first. With points at x = 0, 2 and 5 and dist 3, it yields x = 0, then
		/// x = 2, then ComputeRelative from x = 2 toward x = 5 with the remaining 1. The remaining
		/// dist then goes negative and nothing more is yielded. The sequence is enumerated several
		/// times.
		/// </summary>
		public static IEnumerable<IPoint3> GetPointsByDistance(IEnumerable<IPoint3> pts, float dist)
		{
			if (dist.FloatLessOrEqual(0.0f))
				yield break;
			if (!Enumerable.Any<IPoint3>(pts))
				yield break;
			IPoint3 prev = Enumerable.First<IPoint3>(pts);
			foreach (IPoint3 p in pts)
			{
				if (dist.FloatLessOrEqual(0.0f))
					break;
				float diff = Math3D.Distance(prev, p);
				if (dist.FloatGreatOrEqual(diff))
					yield return p;
				else
					yield return prev.ComputeRelative(p, dist);
				dist -= diff;
				prev = p;
			}
		}

		/// <summary>
		/// Adds up the distances between consecutive points, so empty or single-point input gives
		/// 0, and points at x = 0, 2 and 5 give 5.
		/// </summary>
		public static double ComputeLength(IEnumerable<IPoint3> pts)
		{
			double length = 0.0;
			if (!Enumerable.Any<IPoint3>(pts))
				return 0.0;
			Point3 coordinates1 = Enumerable.First<IPoint3>(pts).Coordinates;
			foreach (Point3 coordinates2 in Enumerable.Select<IPoint3, Point3>(Enumerable.Skip<IPoint3>(pts, 1), p => p.Coordinates))
			{
				length += Math3D.Distance(coordinates1, coordinates2);
				coordinates1 = coordinates2;
			}
			return length;
		}
	}
}
