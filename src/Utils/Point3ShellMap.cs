/*
 * Assigns integer indices to 3D points and finds them again by exact coordinate match, serving as
 * the equality comparer of the dictionary it wraps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace QUADATO.Harness.MathLib.Utils
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class Point3ShellMap : IEqualityComparer<Point3>
    {
        #region Structors
        public Point3ShellMap()
        {
            // Passing this makes the dictionary use the exact-match Equals and GetHashCode below
            // instead of Point3's own equality.
            _set = new Dictionary<Point3, int>(this);
        }

        #endregion
        #region IEqualityComparer implementation
        public bool Equals(Point3 x, Point3 y)
        {
            return x.x.Equals(y.x) && x.y.Equals(y.y) && x.z.Equals(y.z);
        }

        public int GetHashCode(Point3 obj)
        {
            // XOR is order-blind, so (1,2,3) and (3,2,1) share a hash but stay distinct through
            // Equals.
            return obj.x.GetHashCode() ^ obj.y.GetHashCode() ^ obj.z.GetHashCode();
        }

        #endregion

        #region Fields
        private Dictionary<Point3, int> _set;
        #endregion

        #region Properties
        public int Count
        {
            get
            {
                return _set.Count;
            }
        }
        #endregion
        #region Methods
        public void Add(Point3 p, int order)
        {
            // Dictionary.Add throws when an equal point is already present.
            _set.Add(p, order);
        }
        public bool Contains(Point3 p)
        {
            return _set.ContainsKey(p);
        }
        public void Remove(Point3 p)
        {
            _set.Remove(p);
        }
        public int GetIndex(Point3 p)
        {
            // Throws KeyNotFoundException when absent; TryGetIndex returns false instead.
            return _set[p];
        }
        public bool TryGetIndex(Point3 p, out int idx)
        {
            return _set.TryGetValue(p, out idx);
        }
        #endregion
    }
}
