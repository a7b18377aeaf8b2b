/*
 * Immutable 2D ray made of an origin and a direction. GetPoint evaluates origin + t·direction,
 * with negative t clamped to the origin.
 */
using System.Diagnostics;

namespace QUADATO.Harness.MathLib.Geometries
{
    /// <summary>
    /// Contains 2D point and 2D direction
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MSInternal", "CA904:DeclareTypesInMicrosoftOrSystemNamespace", Justification = "MathLib")]
    [DebuggerDisplay("[{Origin} + t * {Direction}]")]
    public struct Ray2
    {
        private readonly Point2 _origin;

        private readonly Vector2 _direction;

        public Ray2(Point2 origin, Vector2 direction)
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
            // For example, t = -2 returns Origin, and t = 0.5 returns Origin plus half of
            // Direction. Direction is not normalized here.
            if (t < 0) { return Origin; }
            return Origin + t * Direction;
        }
    }
}
