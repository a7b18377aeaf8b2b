/*
 * Describes a 2D parametric line through Origin along Direction. GetPoint(t) returns Origin +
 * t·Direction, so t = 0 gives Origin and t = 1 gives Origin + Direction; Direction is not
 * normalized.
 */
namespace QUADATO.Harness.MathLib.Geometries
{
    public struct Line2
    {
        private readonly Point2 _origin;
        private readonly Vector2 _direction;

        public Line2(Point2 origin, Vector2 direction)
        {
            _origin = origin;
            _direction = direction;
        }

        public Point2 Origin
        {
            get { return _origin; }
        }

        public Vector2 Direction
        {
            get { return _direction; }
        }

        public Point2 GetPoint(float t)
        {
            return Origin + t * Direction;
        }
    }
}
