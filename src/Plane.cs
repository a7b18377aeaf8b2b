/*
 * A plane given by a point and a unit normal, and by the coefficients of A x + B y + C z + D = 0.
 */
using System;

namespace QUADATO.Harness.MathLib
{
    [Serializable]
    public struct Plane
    {
        private Point3 _point;
        private Vector3 _normal;

        public Plane(Point3 point, Vector3 normal)
        {
            _point = point;
            _normal = normal.ToNormalized();
        }

        /// <summary>
        /// The plane through three points, with the normal (b - a) x (c - a).
        /// </summary>
        public Plane(Point3 a, Point3 b, Point3 c)
            : this(a, new Vector3(a, b).CrossProduct(new Vector3(a, c)))
        {
        }

        public Point3 Point
        {
            get { return _point; }
        }

        /// <summary>
        /// Unit length.
        /// </summary>
        public Vector3 Normal
        {
            get { return _normal; }
        }

        public float A
        {
            get { return _normal.x; }
        }

        public float B
        {
            get { return _normal.y; }
        }

        public float C
        {
            get { return _normal.z; }
        }

        public float D
        {
            get { return -_normal.DotProduct(_point); }
        }

        public float Constant
        {
            get { return D; }
        }
    }
}
