using QUADATO.Harness.MathLib.Extensions;

namespace QUADATO.Harness.MathLib.Geometries
{
    /// <summary>
    /// axis aligned 2D bounding box
    /// </summary>
    public struct AABB2
    {
        private Point2 _minPoint;
        private Point2 _maxPoint;

        public AABB2(Point2 minPoint, Point2 maxPoint)
        {
            _minPoint = minPoint;
            _maxPoint = maxPoint;
        }

        /// <summary>
        /// min point of bouding box
        /// </summary>
        public Point2 MinPoint
        {
            get { return _minPoint; }
        }

        /// <summary>
        /// max point of bouding box
        /// </summary>
        public Point2 MaxPoint
        {
            get { return _maxPoint; }
        }

        /// <summary>
        /// gets center of bounding box
        /// </summary>
        public Point2 Center
        {
            get { return new Point2((_minPoint.x + _maxPoint.x) * 0.5f, (_minPoint.y + _maxPoint.y) * 0.5f); }
        }

        /// <summary>
        /// gets width (size on the x-axis) of this boundig box
        /// </summary>
        public float Width
        {
            get { return _maxPoint.x - _minPoint.x; }
        }

        /// <summary>
        /// gets height (size on the y-axis) of this boundig box
        /// </summary>
        public float Height
        {
            get { return _maxPoint.y - _minPoint.y; }
        }

        public AABB2 GetTranslated(Vector2 v)
        {
            return new AABB2(_minPoint + v, _maxPoint + v);
        }

        public bool Intersects(AABB2 aabb)
        {
            if (aabb.MaxPoint.x < _minPoint.x || aabb.MinPoint.x > _maxPoint.x)
                return false;

            if (aabb.MaxPoint.y < _minPoint.y || aabb.MinPoint.y > _maxPoint.y)
                return false;

            return true;
        }

        public bool Contains(Point2 point)
        {
            return point.x >= _minPoint.x && point.x <= _maxPoint.x
                && point.y >= _minPoint.y && point.y <= _maxPoint.y;
        }

        public Point2 ClosestPointOnAABB(Point2 point)
        {
            Point2 p = new Point2(point);

            if (point.x < _minPoint.x)
                p.x = _minPoint.x;
            if (point.x > _maxPoint.x)
                p.x = _maxPoint.x;
            if (point.y < _minPoint.y)
                p.y = _minPoint.y;
            if (point.y > _maxPoint.y)
                p.y = _maxPoint.y;

            return p;
        }

        public static AABB2 CreateFromMinPointDimensions(Point2 minPoint, float width, float height)
        {
            return new AABB2(minPoint, new Point2(minPoint.x + width, minPoint.y + height));
        }

        public static AABB2 CreateFromCenterHalfDimensions(Point2 center, float halfWidth, float halfHeight)
        {
            return new AABB2(new Point2(center.x - halfWidth, center.y - halfHeight), new Point2(center.x + halfWidth, center.y + halfHeight));
        }

        /// <summary>
        /// creates minimal AABB from a set of points
        /// </summary>
        /// <param name="points">input array of points which would be inside the bounding box, might be null in which case empty bounding box will be created</param>
        /// <returns></returns>
        public static AABB2 CreateFromPoints(Point2[] points)
        {
            if (points == null || points.Length == 0)
                return default(AABB2);

            Point2 minP = points[0];
            Point2 maxP = points[0];

            for (int i = 1; i < points.Length; i++)
            {
                Point2 p = points[i];

                if (p.x < minP.x)
                    minP.x = p.x;
                else if (p.x > maxP.x)
                    maxP.x = p.x;

                if (p.y < minP.y)
                    minP.y = p.y;
                else if (p.y > maxP.y)
                    maxP.y = p.y;
            }

            return new AABB2(minP, maxP);
        }
    }
}
