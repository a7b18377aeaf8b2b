/*
 * An immutable polar form of a 2D point, holding a radius and an angle in radians, converted to
 * and from Point2 and compared by the smallest angle between two points.
 */
using System;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib
{
    public struct Point2Polar
    {
        private readonly float _radius;
        private readonly float _angle;

        public Point2Polar(float radius, float angle)
        {
            _radius = radius;
            _angle = angle;
        }

        /// <summary>
        /// The radius is the Euclidean length, so (3, 4) gives 5; the angle comes from
        /// AngleUtils.GetAngle.
        /// </summary>
        public Point2Polar(Point2 point)
        {
            _radius = (float) Math.Sqrt(point.x*point.x + point.y*point.y);
            _angle = AngleUtils.GetAngle(point);
        }

        public float Radius
        {
            get { return _radius; }
        }

        public float Angle
        {
            get { return _angle; }
        }

        public Point2 ToPoint2()
        {
            return new Point2((float) (Radius*Math.Cos(Angle)), (float) (Radius*Math.Sin(Angle)));
        }

        public float GetMinimalAngleTo(Point2Polar other)
        {
            return AngleUtils.GetMinimalAngleDifference(Angle, other.Angle);
        }

        public override string ToString()
        {
            // Shows the angle twice, once in radians and once converted to degrees.
            return String.Format("({0} @ {1} ({2}°))", _radius, _angle, AngleUtils.RadiansToDegrees(_angle));
        }
    }
}
