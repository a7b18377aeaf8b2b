/*
 * Xunit facts check the math library's bounds, intersection, angle, mesh, array, dimension and
 * list helpers against small inputs whose results can be worked out by hand. Each fact builds its
 * own inputs, so nothing is shared between them. Near2 compares 2D points with a tolerance, and
 * Near comes from the statically imported CurveAndCableTests. The mesh facts pass every generated
 * mesh through AssertMesh, which walks the face records and checks the bounding box, and one
 * closed mesh also through Volume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Geometries;
using QUADATO.Harness.MathLib.Lists;
using QUADATO.Harness.MathLib.Styling;
using QUADATO.Harness.MathLib.Utils;
using Xunit;
using static QUADATO.Harness.MathLib.Tests.CurveAndCableTests;

namespace QUADATO.Harness.MathLib.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// A float copy of Math.PI, so that angle expectations have the same type as the library's
        /// float results.
        /// </summary>
        private const float Pi = (float)Math.PI;

        private static void Near2(Point2 expected, Point2 actual)
        {
            // Passes if either the library's epsilon equality holds or the Euclidean gap is below
            // 1e-4, which gives a looser fallback for results from trigonometry.
            Assert.True(expected.EqualsWithEps(actual) || Math3D.Distance(expected, actual) < 1e-4f, $"expected {expected}, got {actual}");
        }

        [Fact]
        public void BoundsUniteContainAndConvert()
        {
            // The corners are given max-first, yet min is expected to be Zero, so the constructor
            // has to order each component.
            var box = new Box(new Point3(2, 2, 2), Point3.Zero);
            Assert.Equal(Point3.Zero, box.min);
            // The union takes the larger value per component: x max(2,3)=3, y max(2,4)=4, z
            // max(2,1)=2, giving (3,4,2), while min stays (0,0,0).
            box.Add(new Box(new Point3(1, 1, 1), new Point3(3, 4, 1)));
            Assert.Equal(new Point3(3, 4, 2), box.max);
            Assert.True(box.Contains(new Point3(3, 4, 2)));
            Assert.False(box.Intersects(new Box(new Point3(4, 0, 0), new Point3(5, 1, 1))));
            // Overload taking a point array: the triangle (-1,1),(1,-1),(1,5) reaches into the box
            // even though two of its corners lie outside.
            Assert.True(box.Intersects(new[] { new Point3(-1, 1, 0), new Point3(1, -1, 0), new Point3(1, 5, 0) }));
            Assert.Equal(new Point3(1.5f, 2, 1), box.Center);
            // Index 7 is expected to be the max corner of the eight.
            Assert.Equal(new Point3(3, 4, 2), box[7]);
            // Box.Invalid in the input must not disturb the sum, so the result's max is still the
            // valid box's (3,4,2).
            Assert.Equal(new Point3(3, 4, 2), Box.SumBoxes(new[] { Box.Invalid, box }).max);
            var moved = new Box(Point3.Zero, new Point3(1, 1, 1));
            moved.Translate(new Vector3(1, 2, 3));
            Assert.Equal(new Point3(1, 2, 3), moved.min);
            Assert.Equal(new Point3(2, 3, 4), moved.max);

            // The points span x 1..3 and y 1..5, so the center is (2,3); the closest point to
            // (5,4) clamps x to 3 and keeps y at 4.
            var aabb = AABB2.CreateFromPoints(new[] { new Point2(1, 5), new Point2(3, 1), new Point2(2, 2) });
            Assert.Equal(new Point2(2, 3), aabb.Center);
            Assert.Equal(new Point2(3, 4), aabb.ClosestPointOnAABB(new Point2(5, 4)));
            // A box around (4,3) with half sizes 1 spans x 3..5, so it touches the first box along
            // x=3, and that contact is expected to count as an intersection.
            Assert.True(aabb.Intersects(AABB2.CreateFromCenterHalfDimensions(new Point2(4, 3), 1, 1)));

            // Min comes out (1,1), the smaller x and the smaller y of the arguments 3,1,1,4, so
            // argument order does not fix which corner is min.
            var rect = new Rect(3, 1, 1, 4);
            Assert.Equal(new Point2(1, 1), rect.Min);
            Assert.False(rect.IsEmpty(0.1f));

            var sphere = new Sphere(Point3.Zero, 1);
            // The two unit spheres span x -1..4, so the enclosing sphere has center 1.5 and radius
            // 2.5.
            sphere.Add(new Sphere(new Point3(3, 0, 0), 1));
            Assert.Equal(new Point3(1.5f, 0, 0), sphere.center);
            Assert.Equal(2.5f, sphere.radius);
            // The sphere at x=1 with radius 5 spans -4..6 and already holds the current one
            // (-1..4), so the result is exactly that sphere.
            sphere.Add(new Sphere(new Point3(1, 0, 0), 5));
            Assert.Equal(new Point3(1, 0, 0), sphere.center);
            Assert.Equal(5, sphere.radius);

            // Casting to Rectangle drops z: corner 0 is the origin and the center (1.5,2,1)
            // becomes (1.5,2,0).
            Assert.Equal(Point3.Zero, ((Rectangle)box)[0]);
            Assert.Equal(new Point3(1.5f, 2, 0), ((Rectangle)box).Center);
            // The edge is 4 long, but the ray's direction is expected to be the unit vector UnitX.
            Assert.Equal(new Ray(Point3.Zero, Vector3.UnitX), new Edge(Point3.Zero, new Point3(4, 0, 0)).ToRay());
        }

        [Fact]
        public void Intersections2D()
        {
            var ray1 = new Ray2(Point2.Zero, Vector2.UnitX);
            // The second ray starts at (2,-3) and climbs by (0,2), so it reaches y=0 at parameter
            // 1.5, at (2,0), which also lies ahead of ray1.
            Near2(new Point2(2, 0), Math2D.Intersect(ray1, new Ray2(new Point2(2, -3), new Vector2(0, 2))));
            // Starting at (2,3) and moving up, the second ray never reaches y=0, so the result
            // must be invalid rather than a point behind its origin.
            Assert.False(Math2D.Intersect(ray1, new Ray2(new Point2(2, 3), new Vector2(0, 2))).IsValid());
            // Parallel rays have no crossing, so the result is invalid.
            Assert.False(Math2D.Intersect(ray1, new Ray2(Point2.UnitY, Vector2.UnitX)).IsValid());
            // A Line2 runs both ways, so the same data that failed as a ray now meets ray1 at
            // (2,0).
            Near2(new Point2(2, 0), Math2D.Intersect(ray1, new Line2(new Point2(2, 3), new Vector2(0, 2))));
            // A ray heading toward negative x can never reach the line at x=2.
            Assert.False(Math2D.Intersect(new Ray2(Point2.Zero, Vector2.NegativeUnitX), new Line2(new Point2(2, 3), new Vector2(0, 2))).IsValid());

            // Circles of radius 5 at x=0 and x=8 meet on the chord x=4, at y=±sqrt(25-16)=±3;
            // sorting by y fixes which point is at index 0.
            var crossing = Math2D.Intersect(new Circle2(Point2.Zero, 5), new Circle2(new Point2(8, 0), 5)).OrderBy(p => p.y).ToArray();
            Near2(new Point2(4, -3), crossing[0]);
            Near2(new Point2(4, 3), crossing[1]);
            // Radii 5+3 equal the center distance 8, so the circles touch at the single point
            // (5,0).
            Near2(new Point2(5, 0), Math2D.Intersect(new Circle2(Point2.Zero, 5), new Circle2(new Point2(8, 0), 3)).Single());
            // 5+2 is less than 8, so the circles are apart; on the next line one circle sits
            // wholly inside the other, and both cases give no points.
            Assert.Empty(Math2D.Intersect(new Circle2(Point2.Zero, 5), new Circle2(new Point2(8, 0), 2)));
            Assert.Empty(Math2D.Intersect(new Circle2(Point2.Zero, 5), new Circle2(Point2.Zero, 1)));

            // The line passes through the center (1,0) of the unit circle and crosses it at x=0
            // and x=2; a ray from the center only reaches x=2.
            Assert.Equal(2, Math2D.Intersect(new Line2(Point2.Zero, Vector2.UnitX), new Circle2(new Point2(1, 0), 1)).Length);
            Assert.Single(Math2D.Intersect(new Ray2(new Point2(1, 0), Vector2.UnitX), new Circle2(new Point2(1, 0), 1)));

            var box = new Box(Point3.Zero, new Point3(2, 2, 0));
            // Segment against the box's xy extent 0..2: the first two segments cross it, the third
            // runs along x=3 outside it.
            Assert.True(Math2D.Intersect(box, new Point3(1, -1, 0), new Point3(1, 3, 0)));
            Assert.True(Math2D.Intersect(box, new Point3(-1, 1, 0), new Point3(3, 1.5f, 0)));
            Assert.False(Math2D.Intersect(box, new Point3(3, -1, 0), new Point3(3, 3, 0)));

            // The diagonals of the 2×2 square cross at (1,1), both as lines and through
            // GetCrossLinesPoint.
            Assert.Equal(new Point3(1, 1, 0), Math2D.GetLineLineIntersection(Point3.Zero, new Point3(2, 2, 0), new Point3(0, 2, 0), new Point3(2, 0, 0)));
            Assert.Equal(new Point3(1, 1, 0), Math2D.GetCrossLinesPoint(Point3.Zero, new Point3(2, 2, 0), new Point3(0, 2, 0), new Point3(2, 0, 0)));
            // The first segment stops at (0.5,0.5), short of the diagonals' crossing at (1,1), so
            // the section test is invalid even though the lines cross.
            Assert.False(Math2D.GetCrossSectionsPoint(Point3.Zero, new Point3(0.5f, 0.5f, 0), new Point3(0, 2, 0), new Point3(2, 0, 0)).IsValid());
        }

        [Fact]
        public void AnglesCirclesPolygonsAndPlacement2D()
        {
            // The direction (0,-1) is measured counterclockwise from +x into 0..2π and gives 1.5π,
            // not -π/2.
            Assert.Equal(1.5f * Pi, Math2D.GetAngleFromXAxis(Point3.Zero, new Point3(0, -1, 0)), 5);
            // (0,1), (2,1) and (1,2) are all 1 away from (1,1), the circle's center.
            Assert.Equal(new Point3(1, 1, 0), Math2D.GetCenterFrom3Points(new Point3(0, 1, 0), new Point3(2, 1, 0), new Point3(1, 2, 0)));
            Assert.True(Math2D.AreCollinear(Point3.Zero, Point3.UnitX, new Point3(3, 0, 0)));

            var square = new[] { Point3.Zero, new Point3(2, 0, 0), new Point3(2, 2, 0), new Point3(0, 2, 0) };
            // The square is listed counterclockwise, 0→(2,0)→(2,2)→(0,2), and the expected area is
            // -4, so in this library a counterclockwise order gives a negative sign.
            Assert.Equal(-4, Math2D.SignedPolygonArea(square));
            Assert.True(Math2D.PointInPolygon(new Point3(1, 1, 0), square));
            Assert.False(Math2D.PointInPolygon(new Point3(3, 1, 0), square));
            // Polygon and point are both lifted to z=5, and the inside test still holds.
            Assert.True(Math2D.PointInPolygon(new Point3(1, 1, 5), square.Select(p => p.WithZ(5))));
            // (2,1) lies on the right edge, which PointOnPolygon accepts.
            Assert.True(Math2D.PointOnPolygon(new Point3(2, 1, 0), square));

            // Arc around (1,1) with radius 2 from angle 0 to π/2 in 8 steps: it starts at (3,1),
            // ends at (1,3), and every point stays 2 from the center.
            var arc = Math2D.GenerateArcPoints(new Point3(1, 1, 0), 2, 0, Pi / 2, 8);
            Near(new Point3(3, 1, 0), arc.First());
            Near(new Point3(1, 3, 0), arc.Last());
            Assert.All(arc, p => Assert.Equal(2, Math3D.Distance(new Point3(1, 1, 0), p), 4));

            // Four points around (5,5) with radii 2 and 1 lie a quarter turn apart: angle 0 gives
            // (7,5) and angle π/2 gives (5,6).
            var ellipse = Math2D.GeneratePointsOnEllipse(new Point3(5, 5, 0), 2, 1, 4);
            Near(new Point3(7, 5, 0), ellipse[0]);
            Near(new Point3(5, 6, 0), ellipse[1]);
            // The first radius runs along x and the second along y, so angle 0 gives (1,0) and π/2
            // gives (0,2); the call without a step count below must end at the same point.
            var vertical = Math2D.GenerateEllipticalArcPointsVertical(Point3.Zero, 1, 2, 0, Pi / 2, 8);
            Near(new Point3(1, 0, 0), vertical.First());
            Near(new Point3(0, 2, 0), vertical.Last());
            Near(new Point3(0, 2, 0), Math2D.GenerateEllipticalArcPointsVertical(Point3.Zero, 1, 2, 0, Pi / 2).Last());
            // At angle 0 the arc lies on the second axis vector (0,2,0), and at π/2 on the first
            // (0,0,1).
            var tilted = Math2D.GenerateEllipticalArcPoints3D(Point3.Zero, new Vector3(0, 0, 1), new Vector3(0, 2, 0), 0, Pi / 2, 8);
            Near(new Point3(0, 2, 0), tilted.First());
            Near(new Point3(0, 0, 1), tilted.Last());

            // With left/bottom alignment the text point is the anchor plus half the size (4,2):
            // (10+2, 10+1) = (12,11).
            var text = Math2D.GetTextPosByAlign("x", new Point3(10, 10, 0), new Vector3(4, 2, 0), 0, TxtHLocation.Left, TxtVLocation.Bottom);
            Near(new Point3(12, 11, 0), text);
            // The raw point (10.3,12.8) is about 2.82 from the center (10,10) and points nearly
            // straight up; it snaps to (10,13), distance 3 on the quarter-turn ray for 4
            // divisions.
            Near(new Point3(10, 13, 0), Math2D.SnapToRadialGrid(new Point3(10, 10, 0), new Point3(11, 10, 0), 4, new Point3(10.3f, 12.8f, 0), 1));
            // Dropping (0,2) perpendicular onto the diagonal through (0,0) and (2,2) lands at
            // (1,1).
            Near(new Point3(1, 1, 0), Math2D.GetPointProjectionOntoLine(new Point3(0, 2, 0), Point3.Zero, new Point3(2, 2, 0)));
            Assert.Equal(1, Math2D.GetLineSegmentPointDistance(new Point3(1, 1, 0), Point3.Zero, new Point3(2, 0, 0)), 5);
            // (3,1) is beyond the endpoint (2,0), so the distance is to that endpoint,
            // sqrt(1²+1²)=√2, not the distance 1 to the infinite line.
            Assert.Equal(Math.Sqrt(2), Math2D.GetLineSegmentPointDistance(new Point3(3, 1, 0), Point3.Zero, new Point3(2, 0, 0)), 5);
        }

        [Fact]
        public void Geometry3D()
        {
            // Signed angle about the normal Z: +x to -x is π, and +x to -y is a clockwise quarter
            // turn, -π/2.
            Assert.Equal(Pi, Math3D.GetAngleFrom2Vectors(Vector3.UnitX, -Vector3.UnitX, Vector3.UnitZ), 5);
            Assert.Equal(-Pi / 2, Math3D.GetAngleFrom2Vectors(Vector3.UnitX, Vector3.NegativeUnitY, Vector3.UnitZ), 5);
            Assert.Equal(Pi / 2, Math3D.GetAngle(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ), 5);
            Assert.Equal(Pi / 2, Math3D.GetAngleFrom3Points(Point3.Zero, Point3.UnitX, Point3.UnitZ), 5);
            Assert.Equal(3, Math3D.Distance(Point3.Zero, new Point3(1, 2, 2)), 5);
            // (1,2,0) lies 2 from the x axis, the line through the origin and UnitX.
            Assert.Equal(2, Math3D.GetPointToLineDistance(new Point3(1, 2, 0), Point3.Zero, Point3.UnitX), 5);
            Assert.True(Math3D.ArePointsCollinear(Point3.Zero, Point3.UnitX, new Point3(2, 0, 0)));
            Assert.True(Math3D.PointOnLineSegment(Point3.Zero, new Point3(2, 0, 0), Point3.UnitX));
            // (3,0,0) is on the line but past the segment's end at (2,0,0), so it is rejected.
            Assert.False(Math3D.PointOnLineSegment(Point3.Zero, new Point3(2, 0, 0), new Point3(3, 0, 0)));

            // All three corners satisfy z = x+1, and (0.5,0.5,1.5) lies on that plane inside the
            // triangle, while (0.5,0.5,3) lies off it.
            Point3 a = new Point3(0, 0, 1), b = new Point3(2, 0, 3), c = new Point3(0, 2, 1);
            Assert.True(Math3D.IsPointInTriangle(a, b, c, new Point3(0.5f, 0.5f, 1.5f), 1e-5f, 1e-4f));
            Assert.False(Math3D.IsPointInTriangle(a, b, c, new Point3(0.5f, 0.5f, 3f), 1e-5f, 1e-4f));
            var plane = new Plane(a, b, c);
            // (1,5,2) satisfies z = x+1; projecting (2,5,1) moves it along the plane normal
            // (-1,0,1) by t where 1+t = 2-t+1, so t=1 and the result is (1,5,2).
            Assert.True(Math3D.IsPointInPlane(plane, new Point3(1, 5, 2)));
            Near(new Point3(1, 5, 2), Math3D.ProjectPointToPlane(new Point3(2, 5, 1), plane));
            Near(new Point3(3, 0, 0), Math3D.ProjectPointToRay(new Point3(3, 4, 0), new Ray(Point3.Zero, Vector3.UnitX)));
            // The ray rising from (3,0,0) meets the plane z=4 at (3,0,4).
            Near(new Point3(3, 0, 4), Math3D.IntersectRayAndPlane(new Ray(new Point3(3, 0, 0), Vector3.UnitZ), new Plane(new Point3(0, 0, 4), Vector3.UnitZ)));
            // The plane z=-4 lies behind the ray; with the last argument true that hit is expected
            // to be reported invalid.
            Assert.False(Math3D.IntersectRayAndPlane(new Ray(new Point3(3, 0, 0), Vector3.UnitZ), new Plane(new Point3(0, 0, -4), Vector3.UnitZ), true).IsValid());
            // The line y=1 passes through the circle's center (0,1), so with radius 2 it crosses
            // at x=±2; sorting by x fixes the order.
            var onCircle = Math3D.IntersectLineAndCircle(new Point3(-5, 1, 0), new Point3(5, 1, 0), new Point3(0, 1, 0), 2).OrderBy(p => p.x).ToArray();
            Near(new Point3(-2, 1, 0), onCircle[0]);
            Near(new Point3(2, 1, 0), onCircle[1]);
            // Rounding to steps (0.5,1,1): 0.4→0.5, 1.2→1, 0.1→0.
            Near(new Point3(0.5f, 1, 0), Math3D.AlignToGrid(new Point3(0.4f, 1.2f, 0.1f), new Point3(0.5f, 1, 1)));
            var pts = new[] { Point3.UnitX };
            // The order matters: translating first gives (1,0,1) and scaling by 2 then gives
            // (2,0,2), while scaling first would give (2,0,1).
            Math3D.TransformPoints(pts, Matrix4.FromTranslation(Vector3.UnitZ));
            Math3D.ScalePoints(pts, 2, 2, 2);
            Near(new Point3(2, 0, 2), pts[0]);
            var clamped = new Point3(2, -3, 0.5f);
            // The expected result limits each coordinate to -1..1: 2→1, -3→-1, 0.5 unchanged.
            clamped.NormalizeManhattan();
            Assert.Equal(new Point3(1, -1, 0.5f), clamped);
            // In both cases the expected point has the largest x and the largest x+y of its list;
            // (1,2,0), which has the largest y, is not chosen.
            Assert.Equal(new Point3(5, -1, 0), Math3D.GetUpperRightPoint(new Point3List(Point3.Zero, new Point3(5, -1, 0))));
            Assert.Equal(new Point3(3, 1, 0), Math3D.GetUpperRightPoint(new Point3List(Point3.Zero, new Point3(3, 1, 0), new Point3(1, 2, 0))));
        }

        [Fact]
        public void AnglesAndScalars()
        {
            // Into 0..2π: -2π→0, -π→π, and 2.5π→0.5π, the last checked to 4 digits only.
            Assert.Equal(0, AngleUtils.ToAngleIn2PI(-2 * Pi), 5);
            Assert.Equal(Pi, AngleUtils.ToAngleIn2PI(-Pi), 5);
            Assert.Equal(Pi / 2, AngleUtils.ToAngleIn2PI(2.5f * Pi), 4);
            // 1.5π wraps into the range around zero as -π/2.
            Assert.Equal(-Pi / 2, AngleUtils.AngleWrapToPi(1.5f * Pi), 5);
            // The sector runs from 1.75π through zero to 0.25π, so its width is 0.5π.
            Assert.Equal(Pi / 2, AngleUtils.AngleOfSectorIn2PI(1.75f * Pi, 0.25f * Pi), 5);
            // Going from 0.25π to 1.75π the short way is -0.5π rather than +1.5π.
            Assert.Equal(-Pi / 2, AngleUtils.GetMinimalAngleDifference(0.25f * Pi, 1.75f * Pi), 5);
            // -0.75π is the same direction as 1.25π, and the library is expected to report
            // quadrant 3 for it.
            Assert.Equal(3, AngleUtils.Quadrant(-0.75f * Pi));
            Assert.Equal(Pi, AngleUtils.DegreesToRadians(180), 5);
            // Turning from +y to +x about +z is clockwise, hence -π/2.
            Assert.Equal(-Pi / 2, AngleUtils.CalculateSignedAngle(Vector3.UnitY, Vector3.UnitX, Vector3.UnitZ), 5);

            Assert.Equal(120, (int)MathUtils.Fac(5));
            // Three values from 0 to 1 include both ends, so the step is 0.5.
            Assert.Equal(new float[] { 0, 0.5f, 1 }, MathUtils.GenerateSequence(0, 1, 3));
            // Mod gives a result in 0..4: -1 becomes 3, where C#'s % would give -1.
            Assert.Equal(3, MathUtils.Mod(-1f, 4f));
            Assert.Equal(2, 5.Clamp(0, 2));
            // Equal points must give the same hash, so the hash can be used as a repeatable key.
            Assert.Equal(MathUtils.ComputeSHA1(new Point3(1, 2, 3)), MathUtils.ComputeSHA1(new Point3(1, 2, 3)));
            Assert.Equal(2 * Constants.PI, Constants.TWO_PI);

            Assert.True(1.0000005f.EqualsWithEps(1f));
            Assert.True(1.2f.FloatInRange(1, 2));
            Assert.False(float.PositiveInfinity.IsValid());
            // The comparer treats 1f and 1.0000001f as equal, so a set built with it keeps only
            // one of them.
            Assert.Equal(0, FloatComparer.Instance.Compare(1f, 1.0000001f));
            Assert.Single(new HashSet<float>(FloatComparer.Instance) { 1f, 1.0000001f });
            // The coordinates 1.2e-5 and 1.3e-5 differ by 1e-6, within the point comparer's
            // tolerance, so the set keeps one point.
            Assert.Single(new HashSet<Point3>(Point3Comparer.Instance) { new Point3(1.2e-5f, 0, 0), new Point3(1.3e-5f, 0, 0) });
            // Points the comparer calls equal must also share a hash code, or hash sets would keep
            // both of them.
            Assert.Equal(Point3Comparer.Instance.GetHashCode(new Point3(1, 1, 1)), Point3Comparer.Instance.GetHashCode(new Point3(1.000001f, 1, 1)));
            Assert.True(Point3Comparer.Instance.Equals(new Point3(1, 1, 1), new Point3(1.00001f, 1, 1)));

            var guid = Guid.NewGuid();
            // Both encodings must round-trip to the same Guid.
            Assert.Equal(guid, guid.EncodeGuidToBase64String().DecodeBase64ToGuid());
            Assert.Equal(guid, guid.GUIDtoString().ToGUID());
            Assert.Equal(32, GuidUtils.GenerateGUID().Length);
        }

        /// <summary>
        /// The volume a closed mesh encloses: its faces fanned into triangles, each spanning a tetrahedron with the origin.
        /// </summary>
        private static double Volume(Point3[] points, int[] faces)
        {
            // Signed volumes are summed over the fan triangles and the absolute value is taken at
            // the end, so the winding direction does not matter.
            double volume = 0;
            // Each record is a count n followed by n indices, so the next record starts n+1
            // entries later.
            for (int j = 0; j < faces.Length; j += faces[j] + 1)
            {
                // Fan from the record's first vertex: i runs 2..n-1, giving triangles (1,i,i+1) in
                // record positions, n-2 in all; a quad gives (1,2,3) and (1,3,4).
                for (int i = 2; i < faces[j]; i++)
                {
                    Vector3 a = points[faces[j + 1]].ToVector3(), b = points[faces[j + i]].ToVector3(), c = points[faces[j + i + 1]].ToVector3();
                    // The triple product a·(b×c) is six times the signed volume of the tetrahedron
                    // spanned by the origin and the triangle.
                    volume += a.DotProduct(Vector3.Cross(b, c)) / 6;
                }
            }
            return Math.Abs(volume);
        }

        /// <summary>
        /// Walks the face list: each record is a vertex count and that many indices into the points.
        /// </summary>
        private static void AssertMesh(Point3[] points, int[] faces, Point3 min, Point3 max)
        {
            int j = 0;
            while (j < faces.Length)
            {
                // A face needs at least 3 vertices and can use no more than the mesh has.
                Assert.InRange(faces[j], 3, points.Length);
                Assert.All(faces.Skip(j + 1).Take(faces[j]), index => Assert.InRange(index, 0, points.Length - 1));
                j += faces[j] + 1;
            }
            // The walk must stop exactly at the end; a last record whose count runs past the array
            // would leave j beyond faces.Length.
            Assert.Equal(faces.Length, j);
            // The mesh's points are also compared to expected bounds; callers that pass the mesh's
            // own bounds only check the face records.
            var bounds = points.GetBoundingBox();
            Near(min, bounds.min);
            Near(max, bounds.max);
        }

        [Fact]
        public void PrimitiveMeshes()
        {
            Primitives.CreateBox(Point3.Zero, new Point3(1, 2, 3), out var points, out var faces);
            AssertMesh(points, faces, Point3.Zero, new Point3(1, 2, 3));
            // Radius 1 and height 2 with 8 segments: the base has points on the ±x and ±y axes, so
            // the bounds are (-1,-1,0)..(1,1,2).
            Primitives.CreateCone(1, 2, 8, out points, out faces);
            AssertMesh(points, faces, new Point3(-1, -1, 0), new Point3(1, 1, 2));
            Primitives.CreateCylinder(1, 2, 8, out points, out faces);
            AssertMesh(points, faces, new Point3(-1, -1, 0), new Point3(1, 1, 2));
            // Every hemisphere vertex must lie at distance 1 from the origin; the sphere below
            // must likewise keep every vertex 2 from it.
            Primitives.CreateHemisphere(1, 8, out points, out faces);
            Assert.All(points, p => Assert.Equal(1, p.ToVector3().Length, 4));
            AssertMesh(points, faces, points.GetBoundingBox().min, points.GetBoundingBox().max);
            Primitives.CreateSphere(2, 2, out points, out faces, out var normals);
            Assert.All(points, p => Assert.Equal(2, p.ToVector3().Length, 4));
            AssertMesh(points, faces, new Point3(-2, -2, -2), new Point3(2, 2, 2));
            // Inner radius 1 and outer radius 2 with height 3, so the outer wall sets the xy
            // bounds at ±2.
            Primitives.CreateTube(1, 2, 3, 8, out points, out faces);
            AssertMesh(points, faces, new Point3(-2, -2, 0), new Point3(2, 2, 3));
            // The plane is centered on the origin: a width of 2 gives x ±1 and a height of 4 gives
            // y ±2.
            Primitives.CreatePlane(2, 4, out points, out faces, out var tcoords);
            AssertMesh(points, faces, new Point3(-1, -2, 0), new Point3(1, 2, 0));
            // The triangle (0,0),(1,0),(0,1) is extruded by 2 along z.
            Primitives.CreateProtrusion(new[] { Point3.Zero, Point3.UnitX, Point3.UnitY }, 2, out points, out faces);
            AssertMesh(points, faces, Point3.Zero, new Point3(1, 1, 2));
            // Profile from x=1 to 2 up to z=1, swept a quarter turn about z: x and y reach 2, and
            // y=0 and x≈0 at the ends bring min down to 0.
            Primitives.CreateRevolvedProtrusion(new Point3List(new Point3(1, 0, 0), new Point3(2, 0, 0), new Point3(2, 0, 1)), 0, Pi / 2, 8,
                out points, out faces, (p, f) => f);
            AssertMesh(points, faces, new Point3(0, 0, 0), new Point3(2, 2, 1));
            // This closed profile is a rectangle of radius 1 and height 2; 8 segments over a full
            // turn make an octagonal prism with base area 8·½·sin(π/4) = 2√2, so its volume is 4√2
            // ≈ 5.657.
            Primitives.CreateRevolvedProtrusion(new Point3List(new Point3(0, 0, 2), Point3.Zero, Point3.UnitX, new Point3(1, 0, 2)), 0, 2 * Pi, 8,
                out points, out faces, (p, f) => f);
            Assert.Equal(4 * Math.Sqrt(2), Volume(points, faces), 3);
            // Ring radius 3 and tube radius 1 give xy bounds ±(3+1) and z bounds ±1.
            Primitives.CreateTorus(3, 1, 8, out points, out faces, out normals, out tcoords);
            AssertMesh(points, faces, new Point3(-4, -4, -1), new Point3(4, 4, 1));
            // A flat triangle on the plane z=0 is expected to yield a prism with z extent ±1e-5
            // only.
            Assert.True(Primitives.CreateFacePrism(new Point3List(Point3.Zero, Point3.UnitX, Point3.UnitY), new Plane(Point3.Zero, Vector3.UnitZ), out points, out faces));
            AssertMesh(points, faces, new Point3(0, 0, -1e-5f), new Point3(1, 1, 1e-5f));
            Primitives.CreateBarrel(1, 8, out points, out faces);
            AssertMesh(points, faces, points.GetBoundingBox().min, points.GetBoundingBox().max);
            Primitives.CreateFlatPin(1, 2, 3, out points, out faces, out tcoords);
            AssertMesh(points, faces, points.GetBoundingBox().min, points.GetBoundingBox().max);
        }

        [Fact]
        public void ItemArrays()
        {
            // A triangle with side √3 has circumradius 1, and vertex 0 is expected at (0,1) above
            // the origin.
            Near(new Point3(0, 1, 0), Math2D.PolygonVertex((float)Math.Sqrt(3), 3, 0));
            // Indices 0 and 5 of six items with spacing 1 are expected to mirror each other
            // through the origin.
            Near(new Point3(-1, -0.5f, 0), Math2D.IthVertexOfAnArray(6, 0, 1));
            Near(new Point3(1, 0.5f, 0), Math2D.IthVertexOfAnArray(6, 5, 1));

            var circular = new Math2D.CircularArray(4, 1, new Point3(10, 10, 0));
            Assert.True(circular.Consistent);
            // The layout is centered on the given point: the vertices average to (10,10), and
            // after rescaling to extent 4 they still do.
            Assert.Equal(new Point3(10, 10, 0), circular.Vertices.Average());
            Assert.Equal(new[] { 4 }, circular.ItemCounts);
            circular.RescaleVerticesToFitGivenExtent(4f);
            Assert.Equal(new Point3(10, 10, 0), circular.ScaledVertices.Average());

            var rectangular = new Math2D.RectangularArray(5, 2, new Point3(10, 10, 0));
            // Five items in two columns are expected to be irregular, with vertex 4 at (10,12) and
            // a scale of 1/3 to fit the extent (2,2).
            Assert.True(rectangular.Irregular);
            Near(new Point3(10, 12, 0), rectangular.Vertices[4]);
            rectangular.RescaleVerticesToFitGivenExtent(new Vector3(2, 2, 0));
            Assert.Equal(1 / 3f, rectangular.DesiredScale, 5);
        }

        [Fact]
        public void DimensionLines()
        {
            var hLocation = TxtHLocation.Left;
            var vLocation = TxtVLocation.Top;
            var rotation = 1f;
            // Horizontal dimension of (0,0)–(1,0) placed at (0.5,0.2) with text size (0.1,0.05);
            // it yields 14 coordinates, and items 4 and 5 are the dimension line at y=0.198 from
            // x=0 to x=1.
            var lines = Dimensions.ComputeDimensionCoordinates(Point3.Zero, Point3.UnitX, new Point3(0.5f, 0.2f, 0), new Vector3(0.1f, 0.05f, 0),
                Dimensions.DimOrientation.Horizontal, ref hLocation, ref vLocation, ref rotation);
            Assert.Equal(14, lines.Count);
            Near(new Point3(0, 0.201f, 0), lines[1]);
            Near(new Point3(0, 0.198f, 0), lines[4]);
            Near(new Point3(1, 0.198f, 0), lines[5]);
            // The ref values go in as Left, Top and 1, and the call overwrites them with Center,
            // Bottom and 0.
            Assert.Equal(TxtHLocation.Center, hLocation);
            Assert.Equal(TxtVLocation.Bottom, vLocation);
            Assert.Equal(0, rotation);

            // The ref values left by the last call are passed on here; an aligned vertical measure
            // puts the line at x=-0.198 and turns the text to π/2.
            lines = Dimensions.ComputeDimensionCoordinates(Point3.Zero, new Point3(0, 1, 0), new Point3(-0.2f, 0.5f, 0), new Vector3(0.1f, 0.05f, 0),
                Dimensions.DimOrientation.Align, ref hLocation, ref vLocation, ref rotation);
            Near(new Point3(-0.198f, 0, 0), lines[4]);
            Assert.Equal(Pi / 2, rotation, 5);

            var cross = Point3.Invalid;
            var scale = new Vector3(2, 2, 0);
            // Overload with scale (2,2): the placement point lies 1 to the left of the measured
            // line x=0, and dis1 comes out -0.996.
            Dimensions.ComputeDimensionCoordinates(Point3.Zero, new Point3(0, 4, 0), new Point3(-1, 2, 0), Dimensions.DimOrientation.Vertical,
                ref cross, ref hLocation, ref vLocation, ref rotation, scale, out var dis1, out _, out _);
            Assert.Equal(-0.996f, dis1, 5);
            // The segment (0,0)–(4,3) has unit normal (-0.6,0.8), so the offset of (0.8,3.1) is
            // -0.48+2.48 = 2; dis1 is 1.996, again 0.004 shorter than the offset, as in the
            // vertical case.
            Dimensions.ComputeDimensionCoordinates(Point3.Zero, new Point3(4, 3, 0), new Point3(0.8f, 3.1f, 0), Dimensions.DimOrientation.Align,
                ref cross, ref hLocation, ref vLocation, ref rotation, scale, out dis1, out _, out _);
            Assert.Equal(1.996f, dis1, 4);
        }

        [Fact]
        public void PointAndValueLists()
        {
            var path = new Point3List(Point3.Zero, new Point3(5, 0, 0), new Point3(5, 5, 0));
            // The path runs 5 along x and then 5 along y, 10 in all.
            Assert.Equal(10, path.ComputeLength(), 5);
            // With distance 1 the result holds 2 points, ending at (1,0,0); with 7 the last point
            // is 5 along the first leg plus 2 up the second, (5,2,0).
            var byDistance = Point3List.GetPointsByDistance(path.Cast<IPoint3>(), 1).Select(p => p.Coordinates).ToArray();
            Assert.Equal(2, byDistance.Length);
            Near(new Point3(1, 0, 0), byDistance.Last());
            Near(new Point3(5, 2, 0), Point3List.GetPointsByDistance(path.Cast<IPoint3>(), 7).Last().Coordinates);
            Assert.Equal(new Point3(5, 5, 1), path.ToTransformed(Matrix4.FromTranslation(Vector3.UnitZ)).Last());
            // Mean of (0,0),(5,0),(5,5): x = 10/3, y = 5/3.
            Assert.Equal(new Point3(10 / 3f, 5 / 3f, 0), path.Average());
            Assert.Equal(new float[] { 0, 0, 0, 5, 0, 0, 5, 5, 0 }, path.ToRealArray());
            Assert.Equal(new Point2(5, 5), path.ToPoint2List().Last());
            Assert.Equal(path, path.Clone());

            // Duplicates are dropped: Zero is already present and UnitX arrives twice, so 2 points
            // remain.
            var unique = new Point3ListUnique(new[] { Point3.Zero });
            unique.AddRange(new[] { Point3.Zero, Point3.UnitX, Point3.UnitX });
            Assert.Equal(2, unique.Count());

            var lists = Point3ListList.FromIEList(new[] { new[] { Point3.Zero }, new[] { Point3.UnitX, Point3.UnitY } });
            // After flattening, index 1 is UnitX, moved by +z to (1,0,1).
            Assert.Equal(new Point3(1, 0, 1), lists.Transform(Matrix4.FromTranslation(Vector3.UnitZ)).Flatten()[1]);
            Assert.Equal(new float[] { 1, 2, 1, 2 }, new Point2List { { 1, 2 }, { 1, 2 } }.ToRealArray());
            Assert.Equal(3, new RealList(1, 2).Sum());
            // Transforming the identity by a quarter turn about z yields a rotation that maps +x
            // onto +y.
            var turned = new QuaternionList(new[] { Quaternion.Identity }).Transform(Matrix4.FromRotation(Pi / 2, Vector3.UnitZ));
            Assert.Equal(new Vector3(0, 1, 0), turned[0] * Vector3.UnitX);

            Assert.Equal(new Point3(1, 2, 0), new[] { new Point3(0, 1, 0), new Point3(2, 3, 0) }.Average());
            Assert.Equal(new Point3(0, 1, 0), new[] { new Point3(2, 3, 0), new Point3(0, 1, 0) }.GetBoundingBox().min);
            // ValidOnly drops Point3.Invalid and keeps Zero.
            Assert.Single(new[] { Point3.Invalid, Point3.Zero }.ValidOnly());
            Assert.Equal(new Point3(1, 1, 1), new[] { new Box(Point3.Zero, Point3.Ones) }.Sum().max);
        }
    }
}
