/*
 * An equality comparer for Point3 that matches points within a tolerance through
 * Math3D.PointEqual, with a shared instance created on first use with DefTolerance. GetHashCode
 * returns one constant, so hash-based collections put every point in one bucket and decide matches
 * by Equals alone.
 */
using System.Collections.Generic;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib
{
    public class Point3Comparer : IEqualityComparer<Point3>
    {
        private static Point3Comparer _instance;
        public const float DefTolerance = 0.000025f;

        /// <summary>
        /// Passed to Math3D.PointEqual on every comparison, so changing it changes which points
        /// count as equal.
        /// </summary>
        public float Tolerance;

        public Point3Comparer(float tolerance = DefTolerance)
        {
            Tolerance = tolerance;
        }

        public static Point3Comparer Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new Point3Comparer(DefTolerance);
                return _instance;
            }
        }

        public bool Equals(Point3 x, Point3 y)
        {
            return Math3D.PointEqual(x, y, Tolerance);
        }

        private bool EqualsSHA(Point3 x, Point3 y)
        {
            var hashX = MathUtils.ComputeSHA1(x);
            var hashY = MathUtils.ComputeSHA1(y);

            for (int i = 0; i < hashX.Length; i++)
            {
                if (hashX[i] != hashY[i])
                    return false;
            }
            return true;
        }
        public int GetHashCode(Point3 obj)
        {
            // Equals is tolerant, so points that count as equal may fall into different grid cells: one hash for all
            return 0;
        }
    }
}
