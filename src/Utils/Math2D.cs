/*
 * Static 2D geometry helpers that work on the point and vector types, plus two small layout
 * classes. Most methods use only X and Y and return results with Z set to 0. They cover line, ray,
 * segment, circle and box intersections; circle centers; distances and angles; NURBS evaluation;
 * point sampling on circles, ellipses and arcs; point-in-shape tests; radial grid snapping; text
 * anchoring; and regular-polygon and grid vertices. Degenerate input usually produces
 * Point3.Invalid, Point2.Invalid, an empty array, NaN or null rather than an exception, so callers
 * must check the result. CircularArray and RectangularArray keep state: Update fills Vertices and
 * sets Consistent, and RescaleVerticesToFitGivenExtent then derives ScaledVertices from those
 * Vertices.
 */
using QUADATO.Harness.MathLib.Algebra;
using QUADATO.Harness.MathLib.DataHolders;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Geometries;
using QUADATO.Harness.MathLib.Lists;
using QUADATO.Harness.MathLib.Styling;
using QUADATO.Harness.MathLib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using DoubleExtension = QUADATO.Harness.Common.Extensions.DoubleExtension;

namespace QUADATO.Harness.MathLib.Utils
{
    public sealed class Math2D
    {
        /// <summary>
        /// Default number of samples for a full turn, so each arc step is 2π/72, which is 5
        /// degrees; arc counts elsewhere are scaled from this value.
        /// </summary>
        public const int POINTS_PER_CIRCLE = 72;

        /// <summary>
        /// Gets the midpoint by walking half the A–B distance along the unit direction from A;
        /// GetCenterPoint gets a midpoint by averaging the coordinates instead.
        /// </summary>
        public static Point3 GetPointBetween(Point3 PointA, Point3 PointB)
        {
            Vector3 direction = GetVectorFromTwoPointsAndSize(PointA, PointB, 1f);
            float distance = Math3D.Distance(PointA, PointB);
            return Math3D.GetRelativePoint(PointA, direction, distance * 0.5f);
        }

        /// <summary>
        /// Sign of the 2D cross product of (start − center) and (end − center), compared exactly
        /// with zero. For center (0,0), start (1,0) and end (0,1) the cross product is 1·1 − 0·0 =
        /// 1, so a counterclockwise turn returns 1, a clockwise turn returns −1 and collinear
        /// points return 0.
        /// </summary>
        public static int Orientation(Point3 startPt, Point3 endPt, Point3 center)
        {
            float cross = (startPt.x - center.x) * (endPt.y - center.y) - (startPt.y - center.y) * (endPt.x - center.x);
            if (cross > 0f)
            {
                return 1;
            }
            if (cross < 0f)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Returns the foot of the perpendicular dropped from C onto the line through A that is
        /// perpendicular to AB. For A (0,0) and B (1,0), dx = −1 and dy = 0, so the result is (0,
        /// C.y). Z is 0, and Invalid is returned only when A and B coincide exactly.
        /// </summary>
        public static Point3 Get3rdSquarePoint(Point3 PointA, Point3 PointB, Point3 PointC)
        {
            float dx = PointA.x - PointB.x;
            float dy = PointA.y - PointB.y;
            float lengthSquared = dx * dx + dy * dy;
            if (lengthSquared != 0f)
            {
                float x = (dx * dx * PointA.x + dy * dy * PointC.x + dx * dy * (PointA.y - PointC.y)) / lengthSquared;
                float y = (dx * dx * PointC.y + dy * dy * PointA.y + dx * dy * (PointA.x - PointC.x)) / lengthSquared;
                return new Point3(x, y, 0f);
            }
            return Point3.Invalid;
        }

        /// <summary>
        /// Circumcenter of the three points from the perpendicular-bisector equations. The two
        /// denominators differ only in sign, so both are zero exactly when the points are
        /// collinear, which returns Invalid. For A (0,0), B (2,0) and C (0,2): denominatorX = 4,
        /// termAB = −2 and termBC = 0, which gives (1,1).
        /// </summary>
        public static Point3 GetCenterFrom3Points(Point3 PointA, Point3 PointB, Point3 PointC)
        {
            float denominatorX = (PointC.Y - PointB.Y) * (PointB.X - PointA.X) - (PointB.Y - PointA.Y) * (PointC.X - PointB.X);
            float denominatorY = (PointC.X - PointB.X) * (PointB.Y - PointA.Y) - (PointB.X - PointA.X) * (PointC.Y - PointB.Y);
            if (denominatorX != 0f && denominatorY != 0f)
            {
                float termAB = (PointA.X * PointA.X - PointB.X * PointB.X + PointA.Y * PointA.Y - PointB.Y * PointB.Y) / 2f;
                float termBC = (PointB.X * PointB.X - PointC.X * PointC.X + PointB.Y * PointB.Y - PointC.Y * PointC.Y) / 2f;
                float x = ((PointB.Y - PointA.Y) * termBC - (PointC.Y - PointB.Y) * termAB) / denominatorX;
                float y = ((PointB.X - PointA.X) * termBC - (PointC.X - PointB.X) * termAB) / denominatorY;
                return new Point3(x, y, 0f);
            }
            return Point3.Invalid;
        }

        /// <summary>
        /// Intersection of the infinite lines AB and CD by the determinant formula; nearly parallel
        /// lines return Invalid. For A (0,0), B (1,1), C (0,1) and D (1,0): denominator = −2 and
        /// both numerators = −1, which gives (0.5, 0.5).
        /// </summary>
        public static Point3 GetLineLineIntersection(Point3 PointA, Point3 PointB, Point3 PointC, Point3 PointD)
        {
            float denominator = (PointA.x - PointB.x) * (PointC.y - PointD.y) - (PointA.y - PointB.y) * (PointC.x - PointD.x);
            if (denominator.IsCloseToZero())
            {
                return Point3.Invalid;
            }
            float numeratorX = (PointA.x * PointB.y - PointA.y * PointB.x) * (PointC.x - PointD.x) - (PointA.x - PointB.x) * (PointC.x * PointD.y - PointC.y * PointD.x);
            float numeratorY = (PointA.x * PointB.y - PointA.y * PointB.x) * (PointC.y - PointD.y) - (PointA.y - PointB.y) * (PointC.x * PointD.y - PointC.y * PointD.x);
            return new Point3(numeratorX / denominator, numeratorY / denominator, 0f);
        }

        /// <summary>
        /// Substituting origin + t·direction into |p − center|² = r² gives a·t² + b·t + c = 0. The
        /// roots returned are line parameters, not points, so each caller maps and filters them.
        /// </summary>
        private static double[] IntersectLineCircleInternal(Point2 lineOrigin, Vector2 lineDirection, Point2 circleCenter, double circleRadius)
        {
            Vector2 centerToOrigin = new Vector2(circleCenter, lineOrigin);
            double a = lineDirection.DotProduct(lineDirection);
            double b = 2f * centerToOrigin.DotProduct(lineDirection);
            double c = centerToOrigin.DotProduct(centerToOrigin) - circleRadius * circleRadius;
            return QuadraticEquationSolver.Solve(a, b, c);
        }

        public static Point2[] Intersect(Line2 line, Circle2 circle)
        {
            // Every root becomes a point, because a line has no parameter limits.
            return IntersectLineCircleInternal(line.Origin, line.Direction, circle.Center, circle.Radius)
                .Select(t => line.GetPoint((float)t))
                .ToArray();
        }

        public static Point2[] Intersect(Ray2 ray, Circle2 circle)
        {
            // Negative parameters lie behind the ray origin and are dropped; t = 0, the origin
            // itself, is kept.
            return IntersectLineCircleInternal(ray.Origin, ray.Direction, circle.Center, circle.Radius)
                .Where(t => t >= 0d)
                .Select(t => ray.GetPoint((float)t))
                .ToArray();
        }

        private static double[] IntersectLinesInternal(Point2 origin1, Vector2 direction1, Point2 origin2, Vector2 direction2)
        {
            // origin1 + t1 * direction1 = origin2 + t2 * direction2, solved for t1 and t2
            double denominator = (double)direction1.X * direction2.Y - (double)direction1.Y * direction2.X;
            // Near-zero cross product of the directions means the lines are parallel or
            // coincident; an empty array tells the callers that no single crossing exists.
            if (DoubleExtension.IsCloseToZero(denominator, Constants.DoubleEpsilon))
            {
                return new double[0];
            }
            Vector2 originToOrigin = new Vector2(origin1, origin2);
            // Cramer's rule: t1 = (w × d2)/(d1 × d2) and t2 = (w × d1)/(d1 × d2), where w runs
            // from origin1 to origin2. The products are taken in double to limit float rounding.
            double t1 = ((double)originToOrigin.X * direction2.Y - (double)originToOrigin.Y * direction2.X) / denominator;
            double t2 = ((double)originToOrigin.X * direction1.Y - (double)originToOrigin.Y * direction1.X) / denominator;
            return new[] { t1, t2 };
        }

        public static Point2 Intersect(Ray2 ray1, Ray2 ray2)
        {
            double[] t = IntersectLinesInternal(ray1.Origin, ray1.Direction, ray2.Origin, ray2.Direction);
            // Both parameters must be non-negative so that the crossing lies ahead of both ray
            // origins.
            if (t.Length == 0 || t[0] < 0d || t[1] < 0d)
            {
                return Point2.Invalid;
            }
            return ray1.GetPoint((float)t[0]);
        }

        public static Point2 Intersect(Ray2 ray, Line2 line)
        {
            double[] t = IntersectLinesInternal(ray.Origin, ray.Direction, line.Origin, line.Direction);
            // Only the ray parameter is checked, because the line extends both ways.
            if (t.Length == 0 || t[0] < 0d)
            {
                return Point2.Invalid;
            }
            return ray.GetPoint((float)t[0]);
        }

        public static Point2[] Intersect(Circle2 circle1, Circle2 circle2)
        {
            Vector2 centerToCenter = new Vector2(circle1.Center, circle2.Center);
            double distance = centerToCenter.Length;
            // Concentric circles return no points, even when the two circles are identical.
            if (DoubleExtension.IsCloseToZero(distance, Constants.DoubleEpsilon))
            {
                return new Point2[0];
            }
            double r1 = circle1.Radius;
            double r2 = circle2.Radius;
            // distance from the first center to the chord through the crossing points
            double toChord = (distance * distance + r1 * r1 - r2 * r2) / (2d * distance);
            // Squared half-length of the common chord. For centers (0,0) and (6,0) with both radii
            // 5: toChord = (36 + 25 − 25)/12 = 3 and halfChordSquared = 25 − 9 = 16.
            double halfChordSquared = r1 * r1 - toChord * toChord;
            // A value below zero by more than 1e-6 means the circles are apart or one lies inside
            // the other; values within 1e-6 of zero still count as touching.
            if (halfChordSquared < 0d && !DoubleExtension.IsCloseToZero(halfChordSquared, 1e-6))
            {
                return new Point2[0];
            }
            Point2 chordCenter = circle1.Center + centerToCenter * (float)(toChord / distance);
            // A touching, zero-or-slightly-negative value returns the single tangent point instead
            // of two equal points.
            if (halfChordSquared <= 0d)
            {
                return new[] { chordCenter };
            }
            // Offset along the perpendicular of the center line, scaled to length
            // √halfChordSquared. In the 5/5/6 example this is length 4 from (3,0), which gives (3,
            // ±4).
            Vector2 halfChord = centerToCenter.Perpendicular() * (float)(Math.Sqrt(halfChordSquared) / distance);
            return new[] { chordCenter + halfChord, chordCenter - halfChord };
        }

        /// <summary>
        /// Tests in the XY plane whether the segment pt1–pt2 meets the axis-aligned box, edges
        /// included.
        /// </summary>
        public static bool Intersect(Box box, Point3 pt1, Point3 pt2)
        {
            // Quick reject: both endpoints lie beyond the same side of the box.
            bool IsOutOfBox(Box b, Point3 p1, Point3 p2)
            {
                if (p1.x > b.max.x && p2.x > b.max.x)
                {
                    return true;
                }
                if (p1.x < b.min.x && p2.x < b.min.x)
                {
                    return true;
                }
                if (p1.y > b.max.y && p2.y > b.max.y)
                {
                    return true;
                }
                if (p1.y < b.min.y && p2.y < b.min.y)
                {
                    return true;
                }
                return false;
            }

            // A near-vertical segment has no usable slope, so it is tested directly: its x must
            // lie within the box and its y range must overlap the box's y range.
            if (new Vector3(pt1, pt2).x.IsCloseToZero())
            {
                return pt1.x >= box.min.x && pt1.x <= box.max.x
                    && Math.Min(pt1.y, pt2.y) <= box.max.y && Math.Max(pt1.y, pt2.y) >= box.min.y;
            }
            if (IsOutOfBox(box, pt1, pt2))
            {
                return false;
            }

            // Line through the points written as y = k·x + q.
            float k = (pt1.y - pt2.y) / (pt1.x - pt2.x);
            float q = (pt2.y * pt1.x - pt1.y * pt2.x) / (pt1.x - pt2.x);

            // Whether the line's y at a vertical box edge falls within the box height.
            bool IntersectsVerticalLine(float x)
            {
                float y = k * x + q;
                return y >= box.min.y && y <= box.max.y;
            }

            // Whether the line's x at a horizontal box edge falls within the box width. When k is
            // 0 this divides by zero, but a horizontal line inside the box's y range is already
            // accepted by the vertical-edge checks above it.
            bool IntersectsHorizontalLine(float y)
            {
                float x = (y - q) / k;
                return x >= box.min.x && x <= box.max.x;
            }

            if (IntersectsVerticalLine(box.min.x))
            {
                return true;
            }
            if (IntersectsVerticalLine(box.max.x))
            {
                return true;
            }
            if (IntersectsHorizontalLine(box.min.y))
            {
                return true;
            }
            if (IntersectsHorizontalLine(box.max.y))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rational B-spline point: Σ N(i,degree)(u)·w[i]·P[i] divided by Σ N(i,degree)(u)·w[i].
        /// The knots list must have at least points.Count + degree + 1 entries. Because degree-0
        /// bases use half-open spans, u equal to the last knot makes every basis 0 and the divisor
        /// 0.
        /// </summary>
        public static Point2 GetNurbsValueInU(float u, int degree, List<Point2> points, RealList weights, RealList knots)
        {
            Point2 sum = Point2.Zero;
            for (int i = 0; i < points.Count; i++)
            {
                sum += NurbsPolynom(u, knots, i, degree) * weights[i] * points[i];
            }
            float normalizingFactor = NurbsNormalizingFactor(u, knots, degree, weights);
            return sum / normalizingFactor;
        }

        /// <summary>
        /// Cox–de Boor recursion for the basis function of index i and degree n. Spans of zero
        /// length (repeated knots) take the 0/0 = 0 convention, and the possibly infinite
        /// coefficient is then discarded. Each level makes two recursive calls. For degree 1, knots
        /// [0,1,2], i = 0 and u = 0.5: left = 0.5·1 and right = 1.5·0, so the result is 0.5.
        /// </summary>
        private static float NurbsPolynom(float u, RealList knots, int i, int n)
        {
            if (n == 0)
            {
                return (knots[i] <= u && u < knots[i + 1]) ? 1 : 0;
            }
            float knotINPlus1 = knots[i + n + 1];
            float knotIPlus1 = knots[i + 1];
            float knotIN = knots[i + n];
            float knotI = knots[i];
            float leftCoefficient = (u - knotI) / (knotIN - knotI);
            float rightCoefficient = (knotINPlus1 - u) / (knotINPlus1 - knotIPlus1);
            float left = knotIN - knotI == 0f ? 0f : leftCoefficient * NurbsPolynom(u, knots, i, n - 1);
            float right = knotINPlus1 - knotIPlus1 == 0f ? 0f : rightCoefficient * NurbsPolynom(u, knots, i + 1, n - 1);
            return left + right;
        }

        /// <summary>
        /// Denominator of the rational curve. It iterates over weights, so weights must match the
        /// point count.
        /// </summary>
        private static float NurbsNormalizingFactor(float u, RealList knots, int degree, RealList weights)
        {
            float sum = 0f;
            for (int i = 0; i < weights.Count; i++)
            {
                sum += NurbsPolynom(u, knots, i, degree) * weights[i];
            }
            return sum;
        }

        /// <summary>
        /// Bisection on the parameter for the curve point whose x equals the target. It assumes x
        /// changes monotonically between start and end, and swaps them so that start has the
        /// smaller x. It stops when |x(u) − x| ≤ EPSILON and returns Invalid after 100000 steps.
        /// That limit is what ends the loop when the target x is outside the two end values,
        /// because the float midpoint stops changing.
        /// </summary>
        public static Point2 GetNurbsIntersectionWithVerticalAxisBisection(float start, float end, float x, int n, List<Point2> points, RealList weights, RealList knots)
        {
            float startX = GetNurbsValueInU(start, n, points, weights, knots).x;
            float endX = GetNurbsValueInU(end, n, points, weights, knots).x;
            if (startX > endX)
            {
                float tmp = start;
                start = end;
                end = tmp;
            }
            int maxIterations = 100000;
            int iterations = 0;
            float middle = (start + end) / 2f;
            // Evaluated before the loop so that a midpoint already within tolerance returns
            // without narrowing.
            Point2 value = GetNurbsValueInU(middle, n, points, weights, knots);
            while (Math.Abs(value.x - x) > Constants.EPSILON)
            {
                middle = (start + end) / 2f;
                value = GetNurbsValueInU(middle, n, points, weights, knots);
                if (value.x > x)
                {
                    end = middle;
                }
                else
                {
                    start = middle;
                }
                iterations++;
                if (iterations > maxIterations)
                {
                    return Point2.Invalid;
                }
            }
            return value;
        }

        /// <summary>
        /// The two expressions are the same cross product with opposite signs, so this is a single
        /// exact-zero collinearity test with no tolerance.
        /// </summary>
        public static bool AreCollinear(Point3 PointA, Point3 PointB, Point3 PointC)
        {
            float crossA = (PointC.Y - PointB.Y) * (PointB.X - PointA.X) - (PointB.Y - PointA.Y) * (PointC.X - PointB.X);
            float crossB = (PointC.X - PointB.X) * (PointB.Y - PointA.Y) - (PointB.X - PointA.X) * (PointC.Y - PointB.Y);
            return crossA == 0f || crossB == 0f;
        }

        /// <summary>
        /// Unlike most helpers here, this averages Z too.
        /// </summary>
        public static Point3 GetCenterPoint(Point3 PointA, Point3 PointB)
        {
            return new Point3(0.5f * (PointA.X + PointB.X), 0.5f * (PointA.Y + PointB.Y), 0.5f * (PointA.Z + PointB.Z));
        }

        public static Point2 GetCenterPoint(Point2 pointA, Point2 pointB)
        {
            return new Point2(0.5f * (pointA.x + pointB.x), 0.5f * (pointA.y + pointB.y));
        }

        /// <summary>
        /// Projects by building a second point 10 units from the input along the line's normal,
        /// then intersecting that perpendicular with the line. Coincident line points return
        /// Invalid, and the result has Z = 0.
        /// </summary>
        public static Point3 GetPointProjectionOntoLine(Point3 PointToProject, Point3 LinePointA, Point3 LinePointB)
        {
            if (Math3D.Distance(LinePointA, LinePointB).IsCloseToZero())
            {
                return Point3.Invalid;
            }
            Vector3 lineDirection = new Vector3(LinePointA, LinePointB);
            Vector3 normal = lineDirection.Rotate2D((float)(Math.PI / 2));
            Point3 otherPoint = GetRelativePoint(PointToProject, normal, 10f);
            return GetCrossLinesPoint(LinePointA, LinePointB, PointToProject, otherPoint);
        }

        public static bool IsPointOnLineSegment(Point3 ExaminedPoint, Point3 LinePointA, Point3 LinePointB)
        {
            // A degenerate segment contains only points at its single location.
            if (Math3D.Distance(LinePointA, LinePointB).IsCloseToZero())
            {
                return Math3D.Distance(ExaminedPoint, LinePointA).IsCloseToZero();
            }
            Vector3 segment = new Vector3(LinePointA, LinePointB);
            Vector3 toPoint = new Vector3(LinePointA, ExaminedPoint);
            // The point is on the segment if the vector to it points along the segment, not
            // backwards, and is no longer than the segment.
            if (Math3D.VectorsColinear(segment, toPoint) && !Math3D.VectorsOpposite(segment, toPoint) && toPoint.Length <= segment.Length)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses X and Y only: the point must be parallel to the ray and match the ray direction's
        /// sign on each axis. Math.Sign gives 0 for a zero component, so the start point itself
        /// fails the sign test.
        /// </summary>
        public static bool IsPointOnRay(Point3 examinedPoint, Point3 startPoint, Point3 otherPoint)
        {
            Vector2 rayDirection = new Vector2(startPoint, otherPoint);
            Vector2 toPoint = new Vector2(startPoint, examinedPoint);
            return rayDirection.IsParallelWith(toPoint)
                && Math.Sign(rayDirection.X) == Math.Sign(toPoint.X)
                && Math.Sign(rayDirection.Y) == Math.Sign(toPoint.Y);
        }

        /// <summary>
        /// Counterclockwise angle in radians from +X, from 0 to 2π. acos of dx/length gives the
        /// angle in [0, π], and points below the center are mirrored to 2π − angle; for a point at
        /// (0, −1) about the origin this gives 3π/2. Coincident points produce NaN, which ends as
        /// 0.
        /// </summary>
        public static double GetAngleFromXAxisD(Point3 Center, Point3 PointA)
        {
            double dx = (double)PointA.X - (double)Center.X;
            double dy = (double)PointA.Y - (double)Center.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);
            double cosine = dx / length;
            double angle;
            // Rounding can push the cosine slightly past ±1, where acos is undefined, so the angle
            // is clamped to 0 or π.
            if (Math.Abs(cosine) > 1d)
            {
                angle = cosine > 0d ? 0d : Math.PI;
            }
            else
            {
                angle = Math.Acos(cosine);
            }
            if ((double)PointA.Y < (double)Center.Y)
            {
                angle = 2d * Math.PI - angle;
            }
            if (double.IsNaN(angle))
            {
                angle = 0d;
            }
            return angle;
        }

        public static float GetAngleFromXAxis(Point3 Center, Point3 PointA)
        {
            return (float)GetAngleFromXAxisD(Center, PointA);
        }

        /// <summary>
        /// Bisector angle of the two directions from center to each point.
        /// </summary>
        public static float GetAngleAcuteAxis(Point3 center, Point3 pointA, Point3 pointB)
        {
            return GetAngleAcuteAxis(GetAngleFromXAxis(center, pointA), GetAngleFromXAxis(center, pointB));
        }

        /// <summary>
        /// Averages the two angles. When their difference, wrapped into a full turn, exceeds π, the
        /// average points into the larger gap, so π is added. For 0.1 and 6.0: the average is 3.05
        /// and the difference is 5.9, so the result is 3.05 + π ≈ 6.19, which lies between 6.0 and
        /// 0.1 across zero. The result is not wrapped.
        /// </summary>
        public static float GetAngleAcuteAxis(float angle1, float angle2)
        {
            float axisAngle = (angle1 + angle2) / 2f;
            if (AngleUtils.AngleWrapTo2Pi(MathUtils.Abs(angle1 - angle2)) > (float)Math.PI)
            {
                axisAngle += (float)Math.PI;
            }
            return axisAngle;
        }

        /// <summary>
        /// Point at the given distance from center toward pointA, using only the XY direction.
        /// </summary>
        public static Point3 GetRelativePoint(Point3 center, Point3 pointA, float distance)
        {
            return GetRelativePoint(center, pointA.X - center.X, pointA.Y - center.Y, distance);
        }

        public static Point3 GetRelativePoint(Point3 center, float vX, float vY, float distance)
        {
            return GetRelativePoint(center, new Vector3(vX, vY, 0f), distance);
        }

        /// <summary>
        /// A near-zero direction returns center unchanged. Otherwise the direction is scaled by
        /// distance/length; for center (1,1), v (3,4) and distance 10 the factor is 2, which gives
        /// (7,9).
        /// </summary>
        public static Point3 GetRelativePoint(Point3 center, Vector3 v, float distance)
        {
            if (v.AllCloseToZero())
            {
                return center;
            }
            float factor = distance / v.Length;
            return new Point3(center.X + factor * v.X, center.Y + factor * v.Y, center.Z + factor * v.Z);
        }

        public static Point2 GetRelativePoint(Point2 Center, float VectorX, float VectorY, float Distance)
        {
            return GetRelativePoint(Center, new Vector2(VectorX, VectorY), Distance);
        }

        /// <summary>
        /// Point2 variant of the same scaling, with Constants.EPSILON as the zero tolerance.
        /// </summary>
        public static Point2 GetRelativePoint(Point2 Center, Vector2 Vector, float Distance)
        {
            if (Vector.AllCloseToZero(Constants.EPSILON))
            {
                return Center;
            }
            float factor = Distance / Vector.Length;
            return new Point2(Center.x + factor * Vector.X, Center.y + factor * Vector.Y);
        }

        /// <summary>
        /// Moves by the full vector, except that a near-zero vector returns Center unchanged.
        /// </summary>
        public static Point2 GetRelativePoint(Point2 Center, Vector2 ByVector)
        {
            return GetRelativePoint(Center, ByVector, ByVector.Length);
        }

        public static Point3 GetRelativePoint(Point3 center, Vector3 v)
        {
            return GetRelativePoint(center, v, v.Length);
        }

        /// <summary>
        /// Polar offset by angle in radians from +X; Z is kept from startPoint.
        /// </summary>
        public static Point3 GetRelativePoint(Point3 startPoint, float distance, float angle)
        {
            return new Point3
            {
                X = startPoint.X + distance * MathUtils.Cos(angle),
                Y = startPoint.Y + distance * MathUtils.Sin(angle),
                Z = startPoint.Z
            };
        }

        public static Point3 GetRelativePoint(Point3 startPoint, double distance, double angle)
        {
            return new Point3(
                (float)(startPoint.X + distance * Math.Cos(angle)),
                (float)(startPoint.Y + distance * Math.Sin(angle)),
                startPoint.Z);
        }

        /// <summary>
        /// Full 3D distance, including Z.
        /// </summary>
        public static float GetPointPointDistance(Point3 pointA, Point3 pointB)
        {
            float dx = pointA.x - pointB.x;
            float dy = pointA.y - pointB.y;
            float dz = pointA.z - pointB.z;
            return MathUtils.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public static float GetPointPointDistanceSquared(Point2 pointA, Point2 pointB)
        {
            float dx = pointA.x - pointB.x;
            float dy = pointA.y - pointB.y;
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Despite the Point3 arguments, only X and Y are used.
        /// </summary>
        public static float GetPointPointDistanceSquared(Point3 pointA, Point3 pointB)
        {
            float dx = pointA.x - pointB.x;
            float dy = pointA.y - pointB.y;
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Distance from a point to the segment AB. It uses the perpendicular distance when the
        /// point projects inside the segment, otherwise the distance to the nearer endpoint.
        /// </summary>
        public static float GetLineSegmentPointDistance(Point3 point, Point3 pointA, Point3 pointB)
        {
            // Evaluates n·p + c for the line with normal n.
            float EvaluateEquation(Point3 p, Vector3 normalVec, float c)
            {
                return normalVec.X * p.X + normalVec.Y * p.Y + c;
            }

            Vector3 forward = new Vector3(pointA, pointB);
            Vector3 backward = -1f * forward;
            // Offsets chosen so that the forward value is AB·(p − A) and the backward value is
            // BA·(p − B); both are non-negative exactly when the projection lies between A and B.
            float forwardOffset = -(forward.X * pointA.X + forward.Y * pointA.Y);
            float backwardOffset = -(backward.X * pointB.X + backward.Y * pointB.Y);
            // For A (0,0), B (4,0) and p (2,3) both values are 8, which gives line distance 3. For
            // p (6,3) the backward value is −8, so the result is the distance to B, √13.
            if (EvaluateEquation(point, forward, forwardOffset) >= 0f && EvaluateEquation(point, backward, backwardOffset) >= 0f)
            {
                return GetLinePointDistance(point, pointA, pointB);
            }
            return MathUtils.Min(GetPointPointDistance(point, pointA), GetPointPointDistance(point, pointB));
        }

        /// <summary>
        /// Distance to the infinite line a·x + b·y + c = 0, where (a, b) is perpendicular to AB.
        /// Coincident A and B return 0. For A (0,0), B (4,0) and p (2,3): a = 0, b = −4 and c = 0,
        /// so |−12|/4 = 3.
        /// </summary>
        public static float GetLinePointDistance(Point3 point, Point3 pointA, Point3 pointB)
        {
            float a = pointB.Y - pointA.Y;
            float b = pointA.X - pointB.X;
            float norm = MathUtils.Sqrt(a * a + b * b);
            if (norm == 0f)
            {
                return 0f;
            }
            float c = -(a * pointA.X + b * pointA.Y);
            return MathUtils.Abs(a * point.X + b * point.Y + c) / norm;
        }

        /// <summary>
        /// Same as GetLinePointDistance but keeps the sign. For A (0,0), B (4,0) and p (2,3) the
        /// result is −3, so points to the left of A→B are negative and points to the right are
        /// positive.
        /// </summary>
        public static float GetLinePointDistWithOrient(Point3 point, Point3 pointA, Point3 pointB)
        {
            float a = pointB.Y - pointA.Y;
            float b = pointA.X - pointB.X;
            float norm = MathUtils.Sqrt(a * a + b * b);
            if (norm == 0f)
            {
                return 0f;
            }
            float c = -(a * pointA.X + b * pointA.Y);
            return (a * point.X + b * point.Y + c) / norm;
        }

        /// <summary>
        /// Converts each point pair into its line normal (dy, −dx) and solves with the private
        /// overload.
        /// </summary>
        public static Point3 GetCrossLinesPoint(Point3 pointAL1, Point3 pointBL1, Point3 pointAL2, Point3 pointBL2)
        {
            float nx = pointBL1.Y - pointAL1.Y;
            float ny = pointAL1.X - pointBL1.X;
            float sx = pointBL2.Y - pointAL2.Y;
            float sy = pointAL2.X - pointBL2.X;
            return GetCrossLinesPoint(pointAL1, nx, ny, pointAL2, sx, sy);
        }

        public static Point3 GetCrossLinesPoint(Ray ray1, Ray ray2)
        {
            // Each ray's GetUpright2DV result serves as its line normal.
            return GetCrossLinesPoint(ray1.Origin, ray1.Direction.GetUpright2DV(), ray2.Origin, ray2.Direction.GetUpright2DV());
        }

        public static Point3 GetCrossLinesPoint(Point3 pointL1, Vector3 normalVectorL1, Point3 pointL2, Vector3 normalVectorL2)
        {
            return GetCrossLinesPoint(pointL1, normalVectorL1.X, normalVectorL1.Y, pointL2, normalVectorL2.X, normalVectorL2.Y);
        }

        /// <summary>
        /// Solves nx·(x − x1) + ny·(y − y1) = 0 together with sx·(x − x2) + sy·(y − y2) = 0 by
        /// Cramer's rule. The determinant is compared exactly with zero, so nearly parallel lines
        /// give very large coordinates instead of Invalid. Z is 0.
        /// </summary>
        private static Point3 GetCrossLinesPoint(Point3 pointAL1, float nx, float ny, Point3 pointAL2, float sx, float sy)
        {
            float determinant = sx * ny - sy * nx;
            if (determinant != 0f)
            {
                float x = (sx * ny * pointAL2.X + sy * ny * pointAL2.Y - sy * nx * pointAL1.X - sy * ny * pointAL1.Y) / determinant;
                float y = -(sy * nx * pointAL2.Y + sx * nx * pointAL2.X - sx * nx * pointAL1.X - sx * ny * pointAL1.Y) / determinant;
                return new Point3(x, y, 0f);
            }
            return Point3.Invalid;
        }

        /// <summary>
        /// Crossing of two segments. The crossing of their infinite lines is accepted only if it is
        /// no farther from either endpoint than that segment's length, which, for a point on the
        /// line, means it lies between the endpoints. Parallel segments pass Invalid through
        /// unchanged.
        /// </summary>
        public static Point3 GetCrossSectionsPoint(Point3 pointAL1, Point3 pointBL1, Point3 pointAL2, Point3 pointBL2)
        {
            float length1 = (pointBL1 - pointAL1).ToVector3().Length;
            float length2 = (pointBL2 - pointAL2).ToVector3().Length;
            Point3 cross = GetCrossLinesPoint(pointAL1, pointBL1, pointAL2, pointBL2);
            if (cross.IsValid())
            {
                if (length1 < (cross - pointAL1).ToVector3().Length
                    || length1 < (cross - pointBL1).ToVector3().Length
                    || length2 < (cross - pointAL2).ToVector3().Length
                    || length2 < (cross - pointBL2).ToVector3().Length)
                {
                    return Point3.Invalid;
                }
            }
            return cross;
        }

        public static Point3 GetCrossSectionsPoint(Point3 pointAL1, Point3 pointBL1, Point3 pointL2, Vector3 normalVectorL2)
        {
            float length1 = (pointBL1 - pointAL1).ToVector3().Length;
            // Normal of segment 1, in the same (dy, −dx) form as the four-point overload.
            Vector3 normalL1 = new Vector3(pointBL1.Y - pointAL1.Y, pointAL1.X - pointBL1.X, 0f);
            Point3 cross = GetCrossLinesPoint(pointAL1, normalL1, pointL2, normalVectorL2);
            if (cross.IsValid())
            {
                if (length1 < (cross - pointAL1).ToVector3().Length || length1 < (cross - pointBL1).ToVector3().Length)
                {
                    return Point3.Invalid;
                }
            }
            return cross;
        }

        /// <summary>
        /// Unsigned angle in [0, π] at center between the two points, via acos of the normalized
        /// dot product. Both vectors are turned by 90°, which leaves the angle unchanged. −1 means
        /// one of the points coincides with center.
        /// </summary>
        public static float GetAngleFrom3Points(Point3 center, Point3 pointA, Point3 pointB)
        {
            float ax = pointA.Y - center.Y;
            float ay = center.X - pointA.X;
            float bx = pointB.Y - center.Y;
            float by = center.X - pointB.X;
            float lengths = MathUtils.Sqrt(ax * ax + ay * ay) * MathUtils.Sqrt(bx * bx + by * by);
            if (lengths == 0f)
            {
                return -1f;
            }
            return MathUtils.ACos((ax * bx + ay * by) / lengths);
        }

        /// <summary>
        /// Signed angle from v1 to v2 in XY, as atan2(cross, dot) in (−π, π]. It is positive when
        /// v2 is counterclockwise from v1; for (1,0) to (0,1) it is π/2. Near-zero vectors return
        /// 0.
        /// </summary>
        public static double GetAngleFrom2VectorsD(Vector3 v1, Vector3 v2)
        {
            double x1 = v1.x;
            double y1 = v1.y;
            double x2 = v2.x;
            double y2 = v2.y;
            double length1 = Math.Sqrt(x1 * x1 + y1 * y1);
            double length2 = Math.Sqrt(x2 * x2 + y2 * y2);
            if (DoubleExtension.IsCloseToZero(length1, Constants.DoubleEpsilon) || DoubleExtension.IsCloseToZero(length2, Constants.DoubleEpsilon))
            {
                return 0d;
            }
            double inverseLengths = 1d / (length1 * length2);
            double dot = x1 * x2 + y1 * y2;
            return Math.Atan2((x1 * y2 - y1 * x2) * inverseLengths, dot * inverseLengths);
        }

        public static Vector3 GetVectorFromAngle(float angle)
        {
            return new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0f);
        }

        /// <summary>
        /// Unit direction for the angle, scaled to size.
        /// </summary>
        public static Vector3 GetVectorFromAngle(float angle, float size)
        {
            Vector3 vector = new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0f);
            vector.Normalize();
            return vector * size;
        }

        /// <summary>
        /// Direction from a to b, normalized and scaled to size.
        /// </summary>
        public static Vector3 GetVectorFromTwoPointsAndSize(Point3 a, Point3 b, float size)
        {
            Vector3 vector = new Vector3(a, b);
            vector.Normalize();
            return vector * size;
        }

        /// <summary>
        /// The direction for angle turned +90°, that is, (−sin, cos).
        /// </summary>
        public static Vector3 GetNormalVector(float angle)
        {
            return new Vector3(-(float)Math.Sin(angle), (float)Math.Cos(angle), 0f);
        }

        /// <summary>
        /// Counterclockwise perpendicular (−y, x), the same rotation as the other two normal
        /// helpers.
        /// </summary>
        public static Vector3 GetNormalVector(Vector3 directionVector)
        {
            return new Vector3(-directionVector.Y, directionVector.X, 0f);
        }

        /// <summary>
        /// For A→B = (dx, dy) this returns (−dy, dx).
        /// </summary>
        public static Vector3 GetNormalVector(Point3 pointA, Point3 pointB)
        {
            return new Vector3(pointA.Y - pointB.Y, pointB.X - pointA.X, 0f);
        }

        /// <summary>
        /// Finds the radius of the circle on which chords of the given lengths close into a
        /// polygon, each chord L spanning the central angle 2·asin(L/2R). Lengths are divided by
        /// the longest, so that side becomes 1 and the start radius 0.5 makes it a diameter. For
        /// three sides of length 1 the root is R = 1/√3 ≈ 0.577, with each chord spanning 2π/3. NaN
        /// means fewer than three lengths, a longest side that is not shorter than the rest
        /// combined, or no convergence.
        /// </summary>
        public static float GetRadiusFromNLength(List<float> lengths)
        {
            double twoPi = 2f * (float)Math.PI;
            double epsilon = 1e-7f;
            double epsilonSquared = epsilon * epsilon;
            if (lengths.Count < 3)
            {
                return float.NaN;
            }

            int maxIndex = 0;
            // Strict comparison: among equal longest lengths the first one is chosen.
            double maxLength = lengths[0];
            for (int i = 0; i <= lengths.Count - 1; i++)
            {
                if (lengths[i] > maxLength)
                {
                    maxLength = lengths[i];
                    maxIndex = i;
                }
            }

            double sum = 0d;
            List<double> normalized = new List<double>();
            foreach (float length in lengths)
            {
                normalized.Add(length / maxLength);
                sum += normalized[normalized.Count - 1];
            }
            // A normalized sum of at most 2 means the other sides together are no longer than the
            // longest side, so no polygon can close.
            if (sum <= 2d)
            {
                return float.NaN;
            }

            int iteration = 0;
            double radius = 0.5;
            // Newton iteration on f(R) = Σ angles − 2π. It runs at least 10 steps, stops once
            // |delta| ≤ 1e-7, and gives up after 5000.
            for (double delta = 1d; (iteration < 10 || Math.Abs(delta) > epsilon) && iteration < 5000; iteration++)
            {
                double angleSum = 0d;
                double derivative = 0d;
                for (int i = 0; i < normalized.Count; i++)
                {
                    if (i != maxIndex)
                    {
                        angleSum += 2d * Math.Asin(normalized[i] / (2d * radius));
                        // Accumulates the derivative of 2·asin(L/2R) with respect to R,
                        // −2L/(R·√(4R² − L²)), without its 2/R factor; that factor is applied
                        // after the loop body. epsilonSquared keeps the root positive when a side
                        // is a diameter.
                        derivative -= normalized[i] / Math.Sqrt(4d * radius * radius - normalized[i] * normalized[i] + epsilonSquared);
                    }
                }
                // When the other sides span exactly π (for example at the start radius, where the
                // longest side is a diameter), half the longest length is returned.
                if (Math.Abs(angleSum - Math.PI) < epsilon)
                {
                    return (float)(maxLength / 2d);
                }
                double maxAngle = 2d * Math.Asin(1d / (2d * radius));
                double maxDerivative = -1d / Math.Sqrt(4d * radius * radius - 1d + epsilonSquared);
                // When the other sides span less than π, the center lies beyond the longest side,
                // which then spans 2π minus its chord angle, and its derivative changes sign.
                if (angleSum < Math.PI)
                {
                    maxAngle = twoPi - maxAngle;
                    maxDerivative = -maxDerivative;
                }
                double residual = angleSum + maxAngle - twoPi;
                derivative = 2d * (derivative + maxDerivative) / radius;
                delta = residual / derivative;
                radius -= delta;
            }
            if (iteration < 5000)
            {
                // The radius was found for normalized lengths, so it is scaled back by the longest
                // length.
                return (float)(radius * maxLength);
            }
            return float.NaN;
        }

        public static Point3[] GeneratePointsOnCircle(Point3 center, float radius, int numpoints)
        {
            return GeneratePointsOnCircle(center, radius, 0f, numpoints);
        }

        /// <summary>
        /// numpoints evenly spaced samples, counterclockwise from the start angle in radians, all
        /// at center.z. Elements are set in place. Zero points gives an empty array, and a negative
        /// count makes the array allocation throw.
        /// </summary>
        public static Point3[] GeneratePointsOnCircle(Point3 center, float radius, float start, int numpoints)
        {
            Point3[] points = new Point3[numpoints];
            float step = 2f * (float)Math.PI / numpoints;
            for (int i = 0; i < numpoints; i++)
            {
                points[i].x = center.x + radius * (float)Math.Cos(start + step * i);
                points[i].y = center.y + radius * (float)Math.Sin(start + step * i);
                points[i].z = center.z;
            }
            return points;
        }

        public static Point3[] GeneratePointsOnEllipse(Point3 center, float xAxis, float yAxis, int numpoints)
        {
            return GeneratePointsOnEllipse(center, xAxis, yAxis, 0f, numpoints);
        }

        /// <summary>
        /// xAxis and yAxis act as radii. It samples a circle of the larger one at the origin,
        /// squashes the shorter axis by minor/major, then translates. For xAxis 4 and yAxis 2 it
        /// uses a circle of radius 4 with Y scaled by 0.5. The samples are even in parameter angle,
        /// not in arc length.
        /// </summary>
        public static Point3[] GeneratePointsOnEllipse(Point3 center, float xAxis, float yAxis, float start, int numpoints)
        {
            float major = Math.Max(xAxis, yAxis);
            float minor = Math.Min(xAxis, yAxis);
            Point3[] points = GeneratePointsOnCircle(Point3.Zero, major, start, numpoints);
            float ratio = minor / major;
            if (xAxis < yAxis)
            {
                Math3D.ScalePoints(points, ratio, 1f, 1f);
            }
            else
            {
                Math3D.ScalePoints(points, 1f, ratio, 1f);
            }
            Math3D.TranslatePoints(points, (Vector3)center);
            return points;
        }

        public static Point3[] GenerateArcPoints(ArcVals av)
        {
            float twoPi = 2f * (float)Math.PI;
            // ArcVals Start and End are fractions of a full turn, so they are multiplied by 2π.
            return GenerateArcPoints(av.Center, av.Radius, av.Start * twoPi, av.End * twoPi);
        }

        public static Point3[] GenerateArcPoints(Point3 center, float radius, float start, float end, float segLen)
        {
            int pointCount = 24;
            // A chord of length segLen on a radius-r circle spans π − 2·acos(segLen/2r), and the
            // count is the number of such spans per full turn. For r = 10 and segLen = 10 the span
            // is π/3, which gives 6. When either value is zero the count stays at 24. A negative
            // count returns null instead of an array.
            if (segLen != 0f && radius != 0f)
            {
                double segmentAngle = (float)Math.PI - 2d * Math.Acos(segLen / (2f * radius));
                pointCount = (int)(2f * (float)Math.PI / segmentAngle);
                if (pointCount < 0)
                {
                    return null;
                }
            }
            return GenerateArcPoints(center, radius, start, end, pointCount);
        }

        public static Point3[] GenerateArcPoints(Point3 center, float radius, float start, float end)
        {
            return GenerateArcPoints(center, radius, start, end, POINTS_PER_CIRCLE);
        }

        public static Point3[] GenerateEllipticalArcPoints(Point3 center, float minorRadius, float majorRadius, float start, float end)
        {
            return GenerateEllipticalArcPoints(center, minorRadius, majorRadius, start, end, POINTS_PER_CIRCLE);
        }

        public static Point3[] GenerateEllipticalArcPoints(ElArcVals eav)
        {
            float twoPi = 2f * (float)Math.PI;
            // Samples a circle of the minor radius, then stretches X by major/minor, turns by the
            // major axis angle and moves to Center. Start and End are fractions of a turn.
            float minorRadius = eav.MinorOffset.Length;
            float majorRadius = eav.MajorOffset.Length;
            float rotation = GetAngleFromXAxis(Point3.Zero, (Point3)eav.MajorOffset);
            float start = eav.Start * twoPi;
            float end = eav.End * twoPi;
            Point3[] points = GenerateArcPoints(minorRadius, start, end, POINTS_PER_CIRCLE);
            Matrix4 transform = Matrix4.FromTranslation((Vector3)eav.Center)
                * Matrix4.FromRotation(rotation * Vector3.UnitZ)
                * Matrix4.FromScale(new Vector3(majorRadius / minorRadius, 1f, 1f));
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = transform * points[i];
            }
            return points;
        }

        public static Point3[] GenerateArcPoints(Point3 center, float radius, float start, float end, int numpoints)
        {
            Point3[] points = GenerateArcPoints(radius, start, end, numpoints);
            Math3D.TranslatePoints(points, (Vector3)center);
            return points;
        }

        /// <summary>
        /// Samples a circle of the minor radius and stretches X by major/minor, so the major axis
        /// lies along X. The zero Z scale flattens Z before translation.
        /// </summary>
        public static Point3[] GenerateEllipticalArcPoints(Point3 center, float minorRadius, float majorRadius, float start, float end, int numpoints)
        {
            float ratio = majorRadius / minorRadius;
            Point3[] points = GenerateArcPoints(minorRadius, start, end, numpoints);
            Math3D.ScalePoints(points, ratio, 1f, 0f);
            Math3D.TranslatePoints(points, (Vector3)center);
            return points;
        }

        /// <summary>
        /// Samples a circle of the major radius and shrinks X by minor/major, so the major axis
        /// lies along Y.
        /// </summary>
        public static Point3[] GenerateEllipticalArcPointsVertical(Point3 center, float minorRadius, float majorRadius, float start, float end, int numpoints)
        {
            float ratio = minorRadius / majorRadius;
            Point3[] points = GenerateArcPoints(majorRadius, start, end, numpoints);
            Math3D.ScalePoints(points, ratio, 1f, 0f);
            Math3D.TranslatePoints(points, (Vector3)center);
            return points;
        }

        public static Point3[] GenerateEllipticalArcPointsVertical(Point3 center, float minorRadius, float majorRadius, float start, float end)
        {
            float ratio = minorRadius / majorRadius;
            // The point count follows the span of the arc rather than a fixed per-circle number.
            int pointCount = GetPointCountPerArc(start, end);
            Point3[] points = GenerateArcPoints(majorRadius, start, end, pointCount);
            Math3D.ScalePoints(points, ratio, 1f, 0f);
            Math3D.TranslatePoints(points, (Vector3)center);
            return points;
        }

        /// <summary>
        /// Samples a circle of the minor radius, stretches X by major/minor with Z scaled to 0, and
        /// rotates the X and Y axes onto the normalized major and minor vectors before translating
        /// to center.
        /// </summary>
        public static Point3[] GenerateEllipticalArcPoints3D(Point3 center, Vector3 minorVec, Vector3 majorVec, float start, float end, int numpoints)
        {
            float minorRadius = minorVec.Length;
            float majorRadius = majorVec.Length;
            Matrix4 scale = Matrix4.FromScale(new Vector3(majorRadius / minorRadius, 1f, 0f), false);
            Matrix4 rotation = Matrix4.FromRotation(Vector3.UnitX, Vector3.UnitY, majorVec.ToNormalized(), minorVec.ToNormalized());
            Matrix4 translation = Matrix4.FromTranslation((Vector3)center);
            Point3[] points = GenerateArcPoints(minorRadius, start, end, numpoints);
            Math3D.TransformPoints(points, translation * rotation * scale);
            return points;
        }

        /// <summary>
        /// Core arc sampler around the origin. It steps 2π/numpoints from start while below end,
        /// then appends the exact end point unless the last sample already equals it. From 0 to π/2
        /// with 72 points it samples every 5° below 90° and finishes at exactly 90°. Equal start
        /// and end give a single point.
        /// </summary>
        private static Point3[] GenerateArcPoints(float radius, float start, float end, int numpoints)
        {
            float twoPi = 2f * (float)Math.PI;
            float step = twoPi / numpoints;
            Point3List points = new Point3List(numpoints);
            // An end below start means the arc runs counterclockwise across 0, so the end is moved
            // one turn up.
            if (end < start)
            {
                end += twoPi;
            }
            for (int i = 0; start + step * i < end; i++)
            {
                points.Add(new Point3(radius * (float)Math.Cos(start + step * i), radius * (float)Math.Sin(start + step * i), 0f));
            }
            Point3 endPoint = new Point3(radius * (float)Math.Cos(end), radius * (float)Math.Sin(end), 0f);
            // With one or no samples the end point is always added, so the result has at least one
            // point.
            if (points.Count <= 1 || !Point3Comparer.Instance.Equals(points[points.Count - 1], endPoint))
            {
                points.Add(endPoint);
            }
            return points.ToArray();
        }

        /// <summary>
        /// Count proportional to the span: ceil(72·|end − start|/2π), at least 2, so π/2 gives 18.
        /// Equal angles, or an end exactly one turn past start, count as a full circle of 72.
        /// </summary>
        private static int GetPointCountPerArc(float start, float end)
        {
            float twoPi = 2f * (float)Math.PI;
            int pointsPerCircle = POINTS_PER_CIRCLE;
            if (start.EqualsWithEps(end) || (start + twoPi).EqualsWithEps(end))
            {
                return pointsPerCircle;
            }
            int count = (int)Math.Ceiling(Math.Abs(pointsPerCircle * (end - start) / twoPi));
            if (count < 2)
            {
                count = 2;
            }
            return count;
        }

        /// <summary>
        /// The point is inside when it lies on the same side of each edge as the opposite vertex,
        /// with boundary points counted as inside. For collinear triangle points every test passes.
        /// </summary>
        public static bool PointInTriangle(Point3 pX, Point3 pA, Point3 pB, Point3 pC)
        {
            return SameSide(pX, pA, pB, pC) && SameSide(pX, pB, pA, pC) && SameSide(pX, pC, pA, pB);
        }

        /// <summary>
        /// Cross products of AB with A→p1 and A→p2. For XY points both point along Z, and a
        /// non-negative dot product means the same side or on the line.
        /// </summary>
        private static bool SameSide(Point3 p1, Point3 p2, Point3 pA, Point3 pB)
        {
            Vector3 cross1 = new Vector3(pA, pB).CrossProduct(new Vector3(pA, p1));
            Vector3 cross2 = new Vector3(pA, pB).CrossProduct(new Vector3(pA, p2));
            return cross1.DotProduct(cross2) >= 0f;
        }

        /// <summary>
        /// Even–odd ray casting. The ray leaves the point toward a random offset in [0,1)², so a
        /// point on or very near an edge or vertex can give different answers on different calls.
        /// Polygon Z is flattened to 0, the loop is closed by repeating the first vertex, and an
        /// empty polygon returns false.
        /// </summary>
        public static bool PointInPolygon(Point3 point, IEnumerable<Point3> polygon)
        {
            Random random = new Random();
            Point3 rayPoint = point + new Vector3((float)random.NextDouble(), (float)random.NextDouble(), 0f);
            List<Point3> points = polygon.Select(p => p.WithZ(0f)).ToList();
            if (points.Count == 0)
            {
                return false;
            }
            points.Add(points.First());
            int crossings = 0;
            for (int i = 0; i < points.Count - 1; i++)
            {
                Point3 intersection = GetLineLineIntersection(point, rayPoint, points[i], points[i + 1]);
                if (intersection.IsValid())
                {
                    Vector2 rayDirection = new Vector2(point.ToPoint2(), rayPoint.ToPoint2()).ToNormalized();
                    Vector2 toIntersection = new Vector2(point.ToPoint2(), intersection.ToPoint2()).ToNormalized();
                    // A crossing counts only if it lies on the edge segment and ahead of the
                    // point, which is checked by the two unit vectors having a dot product of
                    // about 1.
                    if (IsPointOnLineSegment(intersection, points[i], points[i + 1])
                        && (rayDirection.DotProduct(toIntersection) - 1f).IsCloseToZero())
                    {
                        crossings++;
                    }
                }
            }
            return crossings % 2 != 0;
        }

        /// <summary>
        /// True when the point lies on any edge of the closed polygon; fewer than three vertices
        /// return false. Unlike PointInPolygon, Z is not flattened here.
        /// </summary>
        public static bool PointOnPolygon(Point3 point, IEnumerable<Point3> polygon)
        {
            List<Point3> points = polygon.ToList();
            if (points.Count < 3)
            {
                return false;
            }
            points.Add(points.First());
            for (int i = 0; i < points.Count - 1; i++)
            {
                if (IsPointOnLineSegment(point, points[i], points[i + 1]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Snaps to a polar grid: rays every 2π/gridRayCount starting at the reference point's
        /// angle, and rings every stepDistance. A negative stepDistance keeps the distance
        /// unchanged. With 4 rays, a reference angle of 0 and a point at 50° and distance 7.3 with
        /// step 2, the result lies at 90° and distance 8.
        /// </summary>
        public static Point3 SnapToRadialGrid(Point3 gridCenter, Point3 gridRefPoint, int gridRayCount, Point3 point, float stepDistance)
        {
            Point3 center = new Point3(gridCenter.x, gridCenter.y, 0f);
            Point3 refPoint = new Point3(gridRefPoint.x, gridRefPoint.y, 0f);
            Point3 flatPoint = new Point3(point.x, point.y, 0f);
            float refAngle = GetAngleFromXAxis(center, refPoint);
            float angleStep = 2f * (float)Math.PI / gridRayCount;
            float snappedAngle = MathUtils.Round((GetAngleFromXAxis(center, flatPoint) - refAngle) / angleStep) * angleStep + refAngle;
            float distance = Math3D.Distance(center, flatPoint);
            float snappedDistance = stepDistance < 0f ? distance : stepDistance * MathUtils.Round(distance / stepDistance);
            return Point3.FromPolarCoordinates(snappedDistance, snappedAngle) + gridCenter;
        }

        /// <summary>
        /// The text box spans from 0 to tsize, and the anchor is the corner or middle named by the
        /// alignment. pos is taken as that anchor, and the return value is the box middle, turned
        /// with the text by rot. For size (10,2), Left and Bottom with rot 0, the anchor is (0,0)
        /// and the result is pos + (5,1). Alignment values not listed keep the middle on that axis.
        /// </summary>
        public static Point3 GetTextPosByAlign(string text, Point3 pos, Vector3 tsize, float rot, TxtHLocation hLocation, TxtVLocation vLocation)
        {
            Point3 middle = (tsize / 2f).ToPoint3();
            Point3 anchor = middle;
            switch (hLocation)
            {
                case TxtHLocation.Left:
                    anchor.X = 0f;
                    break;
                case TxtHLocation.Right:
                    anchor.X = tsize.X;
                    break;
            }
            switch (vLocation)
            {
                case TxtVLocation.Bottom:
                    anchor.Y = 0f;
                    break;
                case TxtVLocation.Top:
                    anchor.Y = tsize.Y;
                    break;
            }
            float angle = GetAngleFromXAxis(anchor, middle);
            return GetRelativePoint(pos, (middle - anchor).ToVector3().Length, rot + angle);
        }

        /// <summary>
        /// Trapezoid (shoelace) sum over every edge, starting with the closing edge from the last
        /// point back to the first; at least one point is needed. For the counterclockwise unit
        /// square (0,0),(1,0),(1,1),(0,1) the terms are 0, 0, 0 and −1, so counterclockwise order
        /// gives a negative area.
        /// </summary>
        public static float SignedPolygonArea(Point3[] profile)
        {
            float area = (profile[0].X - profile[profile.Length - 1].X) * (profile[0].Y + profile[profile.Length - 1].Y) / 2f;
            for (int i = 1; i < profile.Length; i++)
            {
                area += (profile[i].X - profile[i - 1].X) * (profile[i].Y + profile[i - 1].Y) / 2f;
            }
            return area;
        }

        /// <summary>
        /// Vertex vertexIndex of a regular polygon with the given edge length, centered at the
        /// origin. The radius outputs are NaN for invalid input. One vertex sits at the origin, and
        /// two vertices lie on X at ±edge/2.
        /// </summary>
        public static Point3 PolygonVertex(float edgeLength, int numberOfVertices, int vertexIndex, out float innerRadius, out float outerRadius)
        {
            innerRadius = float.NaN;
            outerRadius = float.NaN;
            if (vertexIndex < 0 || numberOfVertices < 1 || edgeLength <= 0f)
            {
                return Point3.Invalid;
            }
            if (numberOfVertices == 1)
            {
                innerRadius = 0f;
                outerRadius = 0f;
                return Point3.Zero;
            }
            if (numberOfVertices == 2)
            {
                innerRadius = 0f;
                outerRadius = 0.5f * edgeLength;
                return new Point3((0.5f - vertexIndex) * edgeLength, 0f, 0f);
            }
            // For 4 vertices and edge 2: central angle π/2, circumradius √2 and inradius 1.
            double centralAngle = 2d * Math.PI / numberOfVertices;
            double circumRadius = edgeLength / (2d * Math.Sin(centralAngle / 2d));
            double inRadius = edgeLength / (2d * Math.Tan(centralAngle / 2d));
            outerRadius = (float)circumRadius;
            innerRadius = (float)inRadius;
            double vertexAngle = vertexIndex * centralAngle;
            Matrix3 rotation = new Matrix3(
                (float)Math.Cos(vertexAngle), (float)(-Math.Sin(vertexAngle)), 0f,
                (float)Math.Sin(vertexAngle), (float)Math.Cos(vertexAngle), 0f,
                0f, 0f, 1f);
            Point3 vertex;
            // Vertex 0 is at the top for odd counts. For even counts it is the right end of a
            // horizontal top edge, (edge/2, inradius), which lies at distance circumradius; with 4
            // vertices and edge 2 that is (1,1). Each later vertex is vertex 0 turned by index
            // central angles.
            if (numberOfVertices % 2 == 1)
            {
                vertex = new Point3(0f, (float)circumRadius, 0f);
            }
            else
            {
                vertex = new Point3(edgeLength / 2f, (float)inRadius, 0f);
            }
            vertex = rotation * vertex;
            return vertex;
        }

        public static Point3 PolygonVertex(float edgeLength, int numberOfVertices, int vertexIndex)
        {
            return PolygonVertex(edgeLength, numberOfVertices, vertexIndex, out _, out _);
        }

        /// <summary>
        /// Grid position of an item, centered on the origin with a cell pitch of |itemSize|.
        /// </summary>
        public static Point3 IthVertexOfAnArray(int numberOfItems, int itemIndex, float itemSize)
        {
            if (numberOfItems < 1 || itemIndex < 0)
            {
                return Point3.Invalid;
            }
            var (rows, columns) = CalculateRowsAndColumns(numberOfItems);
            return IthVertexOfAnArray(numberOfItems, itemIndex, rows, columns, itemSize);
        }

        public static Point3 IthVertexOfAnArrayColumnsFirst(int numberOfItems, int itemIndex, float itemSize)
        {
            // Swaps so that columns are at least as many as rows.
            var (rows, columns) = CalculateRowsAndColumns(numberOfItems);
            if (rows > columns)
            {
                int tmp = columns;
                columns = rows;
                rows = tmp;
            }
            return IthVertexOfAnArray(numberOfItems, itemIndex, rows, columns, itemSize);
        }

        /// <summary>
        /// columns = floor(n / round(√n)) and rows = floor(n / columns). For n = 10 this gives 3×3
        /// with one item left over; for n = 7, 2 columns by 3 rows with one left over.
        /// </summary>
        private static (int, int) CalculateRowsAndColumns(int numberOfItems)
        {
            int colls = (int)Math.Floor(numberOfItems / Math.Round(Math.Sqrt(numberOfItems)));
            return (rows: (int)Math.Floor((float)numberOfItems / colls), columns: colls);
        }

        private static Point3 IthVertexOfAnArray(int numberOfItems, int itemIndex, int rows, int columns, float itemSize)
        {

            // Despite the name, this is the number of items left over after the full grid.
            int remainingRows = numberOfItems - (columns * rows);
            Point3 vertex = new Point3();
            // Full grid filled row by row, centered at the origin: column index % columns and row
            // index / columns.
            if (itemIndex < columns * rows)
            {
                vertex.X = 0.5f * Math.Abs(itemSize) * ((2 * (itemIndex % columns)) - (columns - 1));
                vertex.Y = 0.5f * Math.Abs(itemSize) * ((2 * (itemIndex / columns)) - (rows - 1));
                vertex.Z = 0;
            }
            else
            {
                // Leftover items form an extra row one pitch above the last full row, centered
                // among themselves. For 7 items in 2×3 the rows lie at −s, 0 and s, and item 6
                // sits at (0, 2s). If nothing is left over, indices past the grid divide by zero
                // here.
                vertex.X = 0.5f * Math.Abs(itemSize) * ((2 * ((itemIndex - columns * rows) % remainingRows)) - (remainingRows - 1));
                vertex.Y = 0.5f * Math.Abs(itemSize) * ((2 * rows) - (rows - 1));
                vertex.Z = 0;
            }
            return vertex;
        }

        /// <summary>
        /// Turns A by half the oriented angle that OrientedAngleToOtherVector reports toward B, so
        /// the result keeps A's length and points between the two.
        /// </summary>
        public static Vector3 GetVectorsAxisVector(Vector3 VectorA, Vector3 VectorB)
        {
            double angle = VectorA.OrientedAngleToOtherVector(VectorB);
            return VectorA.Rotate2D(angle / 2d);
        }

        /// <summary>
        /// Places items on concentric regular polygons whose edge length is the item size. The ring
        /// counts are peeled from the outside in by MinimalOuterRingCount and then reversed, so the
        /// innermost ring comes first.
        /// </summary>
        public class CircularArray : IArray
        {
            private int _numberOfItems;
            private float _itemSize;
            private Point3 _center;

            /// <summary>
            /// Items per ring, innermost first after Update.
            /// </summary>
            private List<int> _itemCounts;
            /// <summary>
            /// Unscaled positions; this holds a single Invalid entry when Update rejects its input.
            /// </summary>
            private Point3[] _vertices;
            private Point3[] _scaledVertices;

            /// <summary>
            /// Outermost ring circumradius plus half an item size.
            /// </summary>
            private float _boundingSphereRadius;
            private float _desiredScale;
            private bool _consistent;

            public bool Consistent
            {
                get => _consistent;
            }
            public Point3 Center
            {
                get => _center;
            }
            public Point3[] Vertices
            {
                get => _vertices;
            }
            public Point3[] ScaledVertices
            {
                get => _scaledVertices;
            }
            public float DesiredScale
            {
                get => _desiredScale;
            }

            public CircularArray(int numberOfItems, float itemSize, Point3 center)
            {
                // Vertices and ring counts are ready once construction finishes.
                this.Update(numberOfItems, itemSize, center);
            }


            /// <summary>
            /// Provides the numbers on the rings of the original array.
            /// </summary>
            public IEnumerable<int> ItemCounts
            {
                get => this._itemCounts;
            }

            /// <summary>
            /// Estimated total item count that an outer ring of outerRingCount items can surround.
            /// For 6 it is 6·(1 + 0.25·0.25/0.5) = 6.75, and for 7 about 8.29. It is 0 for
            /// non-positive counts and 1 for a single item.
            /// </summary>
            private double TotalCountEstimate(int outerRingCount)
            {
                if (0 >= outerRingCount) return 0.0;
                if (1 == outerRingCount) return 1.0;
                var n = (double) outerRingCount;
                var s = Math.Sin(Math.PI / n);
                return n * (1.0 + 0.25 * (1.0 - s) * (1.0 - s) / s);
            }

            /// <summary>
            /// Smallest outer ring whose estimate reaches totalCount. For 7 items the ring of 6
            /// gives 6.75, which is too few, so the answer is 7. The loop ends because the estimate
            /// is at least n.
            /// </summary>
            private int MinimalOuterRingCount(int totalCount)
            {
                if (0 >= totalCount) return 0;
                int n = 0;
                while (TotalCountEstimate(++n) < totalCount) ;
                return n;
            }

            /// <summary>
            /// Changes the configuration of the array: adding a new number of items (an therefore changing the rings of the internal concentric array).
            /// Changing eight the size of the items and/or the center.
            /// </summary>
            /// <param name="numberOfItems">The number of items of the array!</param>
            /// <param name="itemSize">The size of the item given as the diamter of the sphere small enogh to be add into the single array's cell.</param>
            /// <param name="center">The center of the array</param>
            public void Update(int numberOfItems, float itemSize, Point3 center)
            {
                this._consistent = false;
                this._numberOfItems = numberOfItems;
                this._itemSize = Math.Abs(itemSize);
                this._center = center;
                this._itemCounts = new List<int>();
                this._vertices = new Point3[] { Point3.Invalid };

                // Rejected input leaves Consistent false and Vertices as one Invalid point.
                if (_numberOfItems < 1 || _itemSize.IsCloseToZero())
                { return; }

                _vertices = new Point3[_numberOfItems];

                // Peels rings until every item is placed. For 8 items this gives an outer ring of
                // 7 and then a ring of 1, stored as [1, 7] after the reverse. A ring of one item
                // lands on the center.
                int remainingCount = _numberOfItems;
                do
                {
                    int cnt = this.MinimalOuterRingCount(remainingCount);
                    this._itemCounts.Add(cnt);
                    remainingCount -= cnt;
                }
                while (remainingCount > 0);

                this._itemCounts.Reverse();
                // This call also fills _vertices, so it must run after the ring counts are final.
                _boundingSphereRadius = CalculateBoundingSphereRadius();

                if (_boundingSphereRadius.IsValid())
                {
                    _consistent = true;
                }
            }


            /// <summary>
            /// Writes each ring's polygon vertices, offset by the center, into _vertices in ring
            /// order. The radius kept is the last ring's circumradius, which belongs to the
            /// outermost ring. For 8 items of size 1 the outer ring of 7 has circumradius ≈ 1.152,
            /// so the bounding radius is ≈ 1.65.
            /// </summary>
            private float CalculateBoundingSphereRadius()
            {
                float edgeSize = 0f;
                float radius = 0f;

                int vertInd = 0;
                foreach (int ringCount in this._itemCounts)
                {
                    for (int vCnt = 0; vCnt < ringCount; vCnt++)
                    {
                        this._vertices[vertInd++] = PolygonVertex(this._itemSize, ringCount, vCnt, out edgeSize, out radius) + this._center;
                    }
                }
                return (radius + 0.5f * _itemSize);
            }

            /// <summary>
            /// extent is the target diameter as a boxed float; unboxing any other type throws
            /// InvalidCastException. Invalid extent or state marks the array inconsistent until the
            /// next Update. A near-zero scale returns without changing ScaledVertices.
            /// </summary>
            public void RescaleVerticesToFitGivenExtent(object extent)
            {
                float size = (float)extent / 2;
                if (size.IsCloseToZero() || !size.IsValid() || !_consistent)
                {
                    _scaledVertices = new Point3[] { Point3.Invalid };
                    _consistent = false;
                    return;
                }
                // Half the extent over the bounding radius; an extent of 10 with radius 1.65 gives
                // a scale of about 3.03.
                this._desiredScale = size / this._boundingSphereRadius;

                if (_desiredScale.IsCloseToZero())
                {
                    return;
                }

                _scaledVertices = new Point3[_numberOfItems];
                for (int vCnt = 0; vCnt < _numberOfItems; vCnt++)
                {
                    // Scales each vertex about the center, so the center stays fixed.
                    _scaledVertices[vCnt] = _desiredScale * (_vertices[vCnt] - _center) + _center;
                }

            }
        }

        /// <summary>
        /// Grid layout centered on Center, with columns at least as many as rows. Items that do not
        /// fill the grid go in one extra row, and Irregular is then true.
        /// </summary>
        public class RectangularArray : IArray
        {
            private int _numberOfItems;
            private float _itemSize;
            private Point3 _center;

            private int _collumns;
            private int _rows;
            /// <summary>
            /// Item count beyond the columns·rows grid.
            /// </summary>
            private int _remainder;

            private bool _irregular;
            private bool _consistent;

            private Point3[] _vertices;
            private Point3[] _scaledVertices;

            /// <summary>
            /// Extent of the vertex centers plus one item size on each axis.
            /// </summary>
            private Vector3 _boundingBoxSpan;
            private float _desiredScale;

            public RectangularArray(int numberOfItems, float itemSize, Point3 center)
            {
                this.Update(numberOfItems, itemSize, center);
            }

            public bool Consistent
            {
                get => _consistent;
            }
            public bool Irregular
            {
                get => _irregular;
            }
            public Point3 Center
            {
                get => _center;
            }
            public Point3[] Vertices
            {
                get => _vertices;
            }
            public Point3[] ScaledVertices
            {
                get => _scaledVertices;
            }
            public float DesiredScale
            {
                get => _desiredScale;
            }

            public void Update(int numberOfItems, float itemSize, Point3 center)
            {
                this._consistent = false;
                this._irregular = false;
                this._numberOfItems = numberOfItems;
                this._itemSize = Math.Abs(itemSize);
                this._center = center;
                this._vertices = new Point3[] { Point3.Invalid };

                // An invalid center is rejected here too, unlike CircularArray.
                if (_numberOfItems < 1 || _itemSize.IsCloseToZero() || !this._center.IsValid())
                { return; }

                _vertices = new Point3[_numberOfItems];
                // Same sizing rule as CalculateRowsAndColumns, then swapped so that columns ≥
                // rows. For 7 items this gives 3 columns, 2 rows and a remainder of 1.
                this._collumns = (int)Math.Floor(_numberOfItems / Math.Round(Math.Sqrt(numberOfItems)));
                this._rows = (int)Math.Floor((float)numberOfItems / this._collumns);
                if (this._collumns < this._rows)
                {
                    int tmp = this._collumns;
                    this._collumns = this._rows;
                    this._rows = tmp;
                }
                this._remainder = this._numberOfItems - (this._collumns * this._rows);
                if (this._remainder != 0)
                {
                    this._irregular = true;
                }

                // This call also fills _vertices.
                _boundingBoxSpan = CalculateBoundingBoxSpan();

                if (_boundingBoxSpan.IsValid())
                {
                    _consistent = true;
                }
            }

            public Point3 IthVertexOfAnArray(int itemIndex)
            {
                if (itemIndex < 0) { return Point3.Invalid; }

                Point3 vertex = new Point3();

                // This is 1 when there is a remainder and 0 otherwise. It shifts every row down by
                // half a pitch so that the full rows plus the extra row are centered vertically.
                int emptyRowsCount = (int)Math.Ceiling(this._remainder / (float)(this._remainder + 1));
                // For 7 items of size 1 the full rows lie at Y −1 and 0 with X −1, 0 and 1, and
                // the extra item sits at (0, 1). With no remainder, indices past the grid divide
                // by zero in the other branch.
                if (itemIndex < this._collumns * this._rows)
                {
                    vertex.X = 0.5f * this._itemSize * ((2 * (itemIndex % this._collumns)) - (this._collumns - 1));
                    vertex.Y = 0.5f * this._itemSize * ((2 * ((int)Math.Floor((float)itemIndex / this._collumns))) - ((this._rows - 1) + emptyRowsCount));
                    vertex.Z = 0;
                }
                else
                {
                    vertex.X = 0.5f * this._itemSize * ((2 * (((itemIndex - this._collumns * this._rows)) % this._remainder)) - (this._remainder - 1));
                    vertex.Y = 0.5f * this._itemSize * ((2 * this._rows) - (this._rows - 1 + emptyRowsCount));
                    vertex.Z = 0;
                }
                return vertex + this._center;
            }

            public void RescaleVerticesToFitGivenExtent(object extent)
            {
                // extent must hold a Vector3 whose X and Y give the target box size.
                Vector3 itemsBoundingBox = (Vector3)extent;
                if (!itemsBoundingBox.IsValid()
                    || itemsBoundingBox.X.IsCloseToZero()
                    || itemsBoundingBox.Y.IsCloseToZero()
                    || !_consistent)
                {
                    _scaledVertices = new Point3[] { Point3.Invalid };
                    _consistent = false;
                    return;
                }

                Vector3 desiredScale = new Vector3(
                    Math.Abs(itemsBoundingBox.x / this._boundingBoxSpan.x),
                    Math.Abs(itemsBoundingBox.y / this._boundingBoxSpan.y),
                    1
                    );

                // The smaller per-axis ratio keeps the grid inside both dimensions. For a span of
                // (3,3) and an extent of (12,6) the ratios are 4 and 2, so the scale is 2.
                this._desiredScale = desiredScale.X < desiredScale.Y ? desiredScale.X : desiredScale.Y;

                if (_desiredScale.IsCloseToZero())
                {
                    return;
                }

                _scaledVertices = new Point3[_numberOfItems];

                for (int itemInd = 0; itemInd < _numberOfItems; itemInd++)
                {
                    _scaledVertices[itemInd] = _desiredScale * (_vertices[itemInd] - _center) + _center;
                }

            }

            /// <summary>
            /// Stores every vertex into _vertices while tracking the X/Y minimum and maximum. Any
            /// invalid vertex returns Invalid, which leaves the array inconsistent.
            /// </summary>
            private Vector3 CalculateBoundingBoxSpan()
            {
                float bx0, bx1, by0, by1;

                bx0 = by0 = 100000000000;
                bx1 = by1 = -100000000000;

                for (int i = 0; i < this._numberOfItems; i++)
                {
                    Point3 p = this.IthVertexOfAnArray(i);
                    if (!p.IsValid())
                    {
                        return Vector3.Invalid;
                    }
                    _vertices[i] = p;

                    if (bx0 > p.X)
                    {
                        bx0 = p.X;
                    }
                    if (bx1 < p.X)
                    {
                        bx1 = p.X;
                    }
                    if (by0 > p.Y)
                    {
                        by0 = p.Y;
                    }
                    if (by1 < p.Y)
                    {
                        by1 = p.Y;
                    }
                }

                // Adding one item size covers half an item beyond the outermost centers on each
                // side. For 7 items of size 1 the centers span 2 on each axis, which gives (3,3).
                return new Vector3(bx1 - bx0 + this._itemSize, by1 - by0 + this._itemSize, 0);

            }
        }

        /// <summary>
        /// Members shared by both layouts. ScaledVertices has meaning only after
        /// RescaleVerticesToFitGivenExtent has run while Consistent was true.
        /// </summary>
        public interface IArray
        {
            bool Consistent { get; }
            Point3 Center { get; }
            Point3[] Vertices { get; }
            Point3[] ScaledVertices { get; }
            float DesiredScale { get; }
            void RescaleVerticesToFitGivenExtent(object extent);
        }
    }
}
