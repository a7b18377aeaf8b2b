/*
 * Collects points but drops any point that Math3D.PointEqual finds equal to the last point kept,
 * so runs of duplicates collapse while a point can still reappear later.
 */
using QUADATO.Harness.MathLib.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace QUADATO.Harness.MathLib.Lists
{
	public class Point3ListUnique : IEnumerable<Point3>, IEnumerable
	{
		private List<Point3> _list;

		public Point3ListUnique() => this._list = new List<Point3>();

		public Point3ListUnique(IEnumerable<Point3> pts) : this() => this.AddRange(pts);

		public void Add(Point3 pt)
		{
			// Only the last kept point is checked, so adding A, A, B, A keeps A, B, A.
			if (this._list.Count > 0 && Math3D.PointEqual(this._list.Last<Point3>(), pt))
				return;
			this._list.Add(pt);
		}

		public void AddRange(IEnumerable<Point3> pts)
		{
			foreach (Point3 pt in pts)
				this.Add(pt);
		}

		/// <summary>
		/// Returns the backing list rather than a copy, so points added to it directly are not
		/// filtered.
		/// </summary>
		public List<Point3> GetList() => this._list;

		public IEnumerator<Point3> GetEnumerator() => this._list.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => this._list.GetEnumerator();
	}
}
