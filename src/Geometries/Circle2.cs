/*
 * Holds an immutable 2D circle as a center and a radius; a Point3 center is converted through
 * Point2's constructor. IsValid also rejects zero and negative radii, so Invalid and degenerate
 * circles both fail it.
 */
using QUADATO.Harness.MathLib.Extensions;

namespace QUADATO.Harness.MathLib.Geometries
{
    public struct Circle2
    {
        public static readonly Circle2 Invalid = new Circle2(Point2.Invalid, float.NaN);

        private readonly Point2 _center;
        private readonly float _radius;

        public Circle2(Point2 center, float radius)
        {
            _center = center;
            _radius = radius;
        }

        public Circle2(Point3 center, float radius)
        {
            _center = new Point2(center);
            _radius = radius;
        }

        public Point2 Center
        {
            get { return _center; }
        }

        public float Radius
        {
            get { return _radius; }
        }

        public bool IsValid
        {
            get { return _center.IsValid() && _radius.IsValid() && _radius > 0f; }
        }

    }
}
