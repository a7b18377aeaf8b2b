/*
 * Tests the curve, cable and shell geometry against small hand-computed cases. The areas covered
 * are NURBS building and healing, arc and ellipse values, oriented points, round- and flat-cable
 * interpolation, shell merging, transforms and parallel projections. The Near helpers defined here
 * are imported statically by the other two test classes. They accept a point or vector whose
 * distance to the expected value is below a tolerance, 1e-4 by default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.MathLib.DataHolders;
using QUADATO.Harness.MathLib.Geometries;
using QUADATO.Harness.MathLib.Interpolation;
using QUADATO.Harness.MathLib.Interpolation.Flat;
using QUADATO.Harness.MathLib.Lists;
using QUADATO.Harness.MathLib.Utils;
using Xunit;

namespace QUADATO.Harness.MathLib.Tests
{
    public class CurveAndCableTests
    {
        private const float HalfPi = (float)Math.PI / 2;

        internal static void Near(Point3 expected, Point3 actual, float eps = 1e-4f)
        {
            // Fails with both values in the message when the Euclidean distance is not strictly
            // below eps.
            Assert.True(Math3D.Distance(expected, actual) < eps, $"expected {expected}, got {actual}");
        }

        /// <summary>
        /// Vectors are compared as points, always with the default tolerance.
        /// </summary>
        internal static void Near(Vector3 expected, Vector3 actual) => Near(expected.ToPoint3(), actual.ToPoint3());

        [Fact]
        public void BuildsNurbsLinesArcsAndConcatenates()
        {
            var line = new NurbsLine(Point3.Zero, Point3.UnitX).CurveParameters;
            // A degree-1 line has clamped knots 0, 0, 1, 1 and unit weights.
            Assert.Equal(new float[] { 0, 0, 1, 1 }, line.Knots);
            Assert.Equal(new float[] { 1, 1 }, line.Weights);

            var arc = new NurbsEllipticArc(Point3.Zero, new Vector3(2, 0, 0), new Vector3(0, 1, 0), HalfPi).CurveParameters;
            // The quarter ellipse is split into three quadratic pieces of π/6 each. That gives 7
            // control points and doubled interior knots at 1/3 and 2/3.
            Assert.Equal(7, arc.ControlPoints.Count);
            Near(new Point3(2, 0, 0), arc.ControlPoints.First());
            Near(new Point3(0, 1, 0), arc.ControlPoints.Last());
            Assert.Equal(new[] { 0, 0, 0, 1 / 3f, 1 / 3f, 2 / 3f, 2 / 3f, 1, 1, 1 }, arc.Knots);
            // The first interior weight is the cosine of half a piece's angle, cos(π/12).
            Assert.Equal((float)Math.Cos(Math.PI / 12), arc.Weights[1], 5);

            var joined = (NurbsCurveParameters)line.Clone();
            // Concatenating onto the clone joins two unit lines into 3 control points, with the
            // joint knot at 0.5. The original's knots must stay untouched.
            Assert.True(joined.Concatenate(new NurbsLine(Point3.UnitX, new Point3(1, 1, 0)).CurveParameters));
            Assert.Equal(3, joined.ControlPointCount);
            Assert.Equal(new[] { 0, 0, 0.5f, 1, 1 }, joined.Knots);
            Assert.Equal(new float[] { 0, 0, 1, 1 }, line.Knots);

            var fresh = new NurbsCurveParameters(1, 2);
            fresh.SetBoundaryKnots();
            // Clone must keep the knots set by SetBoundaryKnots.
            Assert.Equal(fresh.Knots, ((NurbsCurveParameters)fresh.Clone()).Knots);
            var simple = new NurbsEllipticArc(Point3.Zero, Vector3.UnitX, Vector3.UnitY, HalfPi, 0, NurbsEllipticArcType.Simple);
            // ComputeArc with these arguments is out of range and throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => simple.ComputeArc(NurbsEllipticArcType.Simple, 3, 0));
        }

        [Fact]
        public void ChecksAndHealsNurbsCurves()
        {
            var points = new[] { Point3.Zero, Point3.UnitX, Point3.UnitY };
            var descending = new Geometries.NurbsCurve(points, new float[] { 1, 1, 1 }, new float[] { 0, 0, 0, 1, 0.5f, 1 }, 2);
            // Knots that decrease (1, then 0.5) make the curve invalid, and Heal puts them in
            // order.
            Assert.False(descending.IsValid());
            Assert.Equal(new[] { 0, 0, 0, 0.5f, 1, 1 }, descending.Heal().Knots);
            // Three control points of degree 2 need 3 + 2 + 1 = 6 knots, so 4 knots make the curve
            // invalid.
            Assert.False(new Geometries.NurbsCurve(points, new float[] { 1, 1, 1 }, new float[] { 0, 0, 1, 1 }, 2).IsValid());

            // Knots spanning 0 to 2 are rescaled to 0 to 1.
            var healed = NurbsCurveHoops.AssureValid(1, points.Take(2), new float[] { 1, 1 }, new float[] { 0, 0, 2, 2 }, 0, 2);
            Assert.True(healed.IsValid());
            Assert.Equal(new float[] { 0, 0, 1, 1 }, healed.Knots);

            var hoops = new NurbsCurveHoops(points.Take(2), new float[] { 1, 1 }, new float[] { 2, 2, 4, 4 }, 1, 3, 4);
            // Normalising knots 2 to 4 onto 0 to 1 maps the start parameter 3 to (3 − 2)/(4 − 2) =
            // 0.5.
            hoops.NormalizeKnotInterval();
            Assert.Equal(0.5f, hoops.StartParametrization);
            Assert.True(hoops.IsValid());
            // A start above the end is swapped.
            var swapped = NurbsCurveHoops.AssureValid(1, points.Take(2), new float[] { 1, 1 }, new float[] { 0, 0, 1, 1 }, 0.75f, 0.25f);
            Assert.Equal(0.25f, swapped.StartParametrization);
            Assert.Equal(0.75f, swapped.EndParametrization);
        }

        [Fact]
        public void ArcsFlipTransformAndConvert()
        {
            // Start and End are fractions of a full turn. For radius 2 about (1,1,0), 0 lands at
            // (3,1,0) and 0.25 at (1,3,0).
            var arc = new ArcVals { Center = new Point3(1, 1, 0), Radius = 2, Start = 0, End = 0.25f };
            Near(new Point3(3, 1, 0), arc.StartPoint);
            Near(new Point3(1, 3, 0), arc.EndPoint);
            var line = arc.ToLine();
            Near(arc.StartPoint, line.First());
            Near(arc.EndPoint, line.Last());
            var nurbs = arc.ToNURBSParams().Single();
            Near(arc.StartPoint, nurbs.ControlPoints.First());
            Near(arc.EndPoint, nurbs.ControlPoints.Last());

            // A quarter turn about Z moves the centre (1,1) to (−1,1) and adds 0.25 to both
            // angles.
            arc.TransformBy(Matrix4.FromRotation(HalfPi, Vector3.UnitZ));
            Near(new Point3(-1, 1, 0), arc.Center);
            Assert.Equal(0.25f, arc.Start, 5);
            Assert.Equal(0.5f, arc.End, 5);

            // Mirroring across the x axis negates the angles, so 0.25 to 0.5 becomes −0.5 to
            // −0.25. That range is stored as 0.5 to 0.75, with start and end exchanged so the
            // start stays below the end.
            arc.FlipPointsHorizontal(Point3.Zero);
            Near(new Point3(-1, -1, 0), arc.Center);
            Assert.Equal(0.5f, arc.Start, 5);
            Assert.Equal(0.75f, arc.End, 5);

            // Angles 0 and 0.25 put the ends at the tips of the major and minor vectors.
            var ellipse = new ElArcVals(Point3.Zero, new Vector3(2, 0, 0), new Vector3(0, 1, 0), 0, 0.25);
            var points = ellipse.ToLine();
            Near(new Point3(2, 0, 0), points.First());
            Near(new Point3(0, 1, 0), points.Last());
            // The right factor applies first: (2,0,0) rotates to (0,2,0), then moves 5 along x.
            ellipse.TransformBy(Matrix4.FromTranslation(new Vector3(5, 0, 0)) * Matrix4.FromRotation(HalfPi, Vector3.UnitZ));
            Near(new Point3(5, 2, 0), ellipse.Major);
            var turned = new ElArcVals(new Point3(2, 0, 0), new Vector3(0, 2, 0), new Vector3(-1, 0, 0), 0, 0.25);
            // With major (0,2,0) and minor (−1,0,0), the arc starts at centre + major and ends at
            // centre + minor.
            Near(new Point3(2, 2, 0), turned.StartPoint);
            Near(new Point3(1, 0, 0), turned.EndPoint);
        }

        [Fact]
        public void OrientedPointsRoundTripAndInterpolate()
        {
            var op = new OrientedPoint(new Point3(1, 2, 3), new Vector3Pair(Vector3.UnitY, Vector3.UnitX));
            var back = OrientedPoint.FromMatrix(op.ToMatrix());
            // Converting to a matrix and back must reproduce both the point and the orientation.
            Assert.True(back.Equals(op));

            var from = new OrientedPoint(Point3.Zero, Vector3Pair.UnitXZ);
            var to = new OrientedPoint(new Point3(10, 0, 0), Vector3Pair.UnitXY);
            // Distance 5 of the 10 between the points is halfway. The position is (5,0,0), and the
            // normal lies midway between Z and Y.
            var mid = (OrientedPoint)from.ComputeRelative(to, 5);
            Near(new Point3(5, 0, 0), mid.Coordinates);
            var half = (float)Math.Sqrt(0.5);
            Near(new Point3(0, half, half), mid.Orientation.Normal.ToPoint3());

            var pair = Vector3Pair.Interpolate(Vector3Pair.UnitXZ, Vector3Pair.UnitXY, 0.5f);
            Near(new Point3(0, half, half), pair.Normal.ToPoint3());
            // Scaling a pair scales its direction, so X becomes (2,0,0).
            Near(new Point3(2, 0, 0), (2 * Vector3Pair.UnitXZ).Direction.ToPoint3());
        }

        private static PolycylinderControlPoint Control(float x, float y, float bendRadius)
        {
            // The second argument is true exactly when the bend radius is 0.
            return new PolycylinderControlPoint(new Point3(x, y, 0), bendRadius == 0, bendRadius);
        }

        [Fact]
        public void RoundCableBendsWithTheRadius()
        {
            var p1 = Control(0, 0, 2);
            // The corner at the origin, between a leg from −x and a leg up +y, is rounded with
            // radius 2. The arc's centre is therefore (−2,2,0), and it meets the upright leg at
            // (0,2,0). The output then runs to (0,10,0) in steps of 0.2.
            var points = Interpolation.Interpolation.InterpolatePolycylinderSegment(
                new PolycylinderPoint(new Point3(-10, 0, 0)), p1, Control(0, 10, 0), new PolycylinderPoint(new Point3(0, 20, 0)), 0.2f);
            // Points up to y 2 form the arc.
            var arc = points.TakeWhile(p => p.y <= 2 + 1e-4f).ToArray();
            Assert.True(arc.Length > 2);
            Assert.All(arc, p => Assert.Equal(2, Math3D.Distance(new Point3(-2, 2, 0), p), 3));
            Near(new Point3(0, 2, 0), arc.Last());
            Near(new Point3(0, 10, 0), points.Last());
            Assert.Equal(2, p1.RealRadius);

            var straight = Interpolation.Interpolation.InterpolatePolycylinderSegmentLegacy(
                new PolycylinderPoint(new Point3(-30, 0, 0)), Control(0, 0, 0), Control(10, 0, 0), new PolycylinderPoint(new Point3(20, 0, 0)), 0.2f);
            Near(Point3.Zero, straight.First());
            Near(new Point3(10, 0, 0), straight.Last());
            Assert.All(straight, p => Assert.Equal(0, p.y, 5));

            // Builds eight sides around the axis from the origin to z 5 with radius 1. That gives
            // two rings of 8 points, each at distance 1 from the z axis.
            Interpolation.Interpolation.ComputePolycylinderShell(new[] { Point3.Zero, new Point3(0, 0, 5) }, 1, 8, out var shellPoints, out var shellFaces);
            Assert.Equal(16, shellPoints.Count);
            Assert.All(shellPoints, p => Assert.Equal(1, new Point2(p.x, p.y).ToVector2().Length, 4));
            // Each of the 8 quads takes 5 entries: a count of 4, then four indices. The first quad
            // joins points 0 and 1 of ring 0 with points 9 and 8 of ring 1, which starts at index
            // 8.
            Assert.Equal(8 * 5, shellFaces.Count);
            Assert.Equal(new[] { 4, 0, 1, 9, 8 }, shellFaces.Take(5));
        }

        [Fact]
        public void CurveHelpers()
        {
            Point3 p0 = new Point3(-1, 0, 0), p1 = Point3.Zero, p2 = Point3.UnitX, p3 = new Point3(2, 0, 0);
            // On evenly spaced collinear points, Catmull-Rom returns p1 at 0, p2 at 1, and their
            // midpoint at 0.5.
            Near(p1, Interpolation.Interpolation.InterpolateCatmullRom(p0, p1, p2, p3, 0, 0.6f));
            Near(p2, Interpolation.Interpolation.InterpolateCatmullRom(p0, p1, p2, p3, 1, 0.6f));
            Near(new Point3(0.5f, 0, 0), Interpolation.Interpolation.InterpolateCatmullRom(p0, p1, p2, p3, 0.5f));
            Near(new Point3(0.5f, 0, 0), Interpolation.Interpolation.InterpolateHermite(p0, p1, p2, p3, 0.5f, 0));
            // At parameter 1, this Bézier form returns its second point argument.
            Near(p1, Interpolation.Interpolation.InterpolateBezierCurve(p0, p1, p2.ToVector3(), p3.ToVector3(), 1));
            // Degree 2 with 4 control points needs 4 + 2 + 1 = 7 knots, clamped at both ends with
            // one interior knot at 0.5.
            Assert.Equal(new[] { 0, 0, 0, 0.5f, 1, 1, 1 }, Interpolation.Interpolation.ComputeKnots(2, 4));
            // The expected values equal (1 − cos(kπ/3))/2 for k = 0, 1, 2.
            Assert.Equal(new[] { 0, 0.25f, 0.75f }, Interpolation.Interpolation.ComputeChebyshevNodes(3).Select(n => (float)Math.Round(n, 5)));

            // For a right-angled corner with radius 2, the tangent points lie 2 back along each
            // leg.
            var corner = Interpolation.Interpolation.GetRoundedAlgoritmParameters(new Point3(-5, 0, 0), Point3.Zero, new Point3(0, 5, 0), 2);
            Near(new Point3(-2, 0, 0), corner.ArcStart);
            Near(new Point3(0, 2, 0), corner.ArcEnd);
        }

        private static FlatControlPoint Plain(float x, float width = 4, float height = 1)
        {
            // A plain control point 4 wide and 1 high, heading along X with Z as its normal.
            return new FlatControlPoint(FoldType.Plain, new Point3(x, 0, 0), Vector3Pair.UnitXZ, width, height);
        }

        private static FlatShell Branch(string id, params FlatControlPoint[] points)
        {
            // Builds the shell of one branch through these points with step 0.2.
            return new Interpolator(0.2f).GetBranchShell(new BranchControlPoints(new BranchInfo(id, 0, 1, 1), points));
        }

        [Fact]
        public void FlatCableShellFoldAndSplit()
        {
            var shell = Branch("a", Plain(0), Plain(10));
            // Each top vertex and its bottom partner sit at opposite corners of the 4 × 1 section,
            // √(4² + 1²) = √17 apart.
            Assert.All(shell.VerticesTop.Zip(shell.VerticesBottom, (t, b) => Math3D.Distance(t, b)), d => Assert.Equal(Math.Sqrt(17), d, 4));
            Assert.Equal(4, Math3D.Distance(shell.VerticesTop[0], shell.VerticesTop[1]), 4);
            // The second-to-last top and bottom vertices must be centred on the end point
            // (10,0,0).
            var last = shell.VerticesTop.Length - 2;
            Near(new Point3(10, 0, 0), Point3.GetMidpoint(shell.VerticesTop[last], shell.VerticesBottom[last]));
            Assert.Equal(FlatUtils.GetTriangleStipeFaces(shell.VerticesTop.Length), shell.FacesTop);

            BranchPointsBase branch = new BranchControlPoints(new BranchInfo("a"), new[] { Plain(0), Plain(10) });
            var plainTrajectory = branch.GetTrajectory();
            Assert.Equal(2, plainTrajectory.Count());
            BranchPointsBase points = new BranchPoints(new BranchInfo("p"), new FlatPoint[] { Plain(0), Plain(3) });
            // Trajectories differ by type: two control points give 2 entries, while plain points 3
            // apart give a first entry of length 3.
            Assert.Equal(3, points.GetTrajectory().First().Length);

            var moved = Plain(0);
            Assert.Equal(4, Math3D.Distance(moved.PointsTop[0], moved.PointsTop[1]), 4);
            // Setting Width recomputes the top points, so their spacing drops from 4 to 2.
            moved.Width = 2;
            Assert.Equal(2, Math3D.Distance(moved.PointsTop[0], moved.PointsTop[1]), 4);

            // Computes the in and out orientations for a fold down turning from X to Y. The fold's
            // inbound trajectory has 5 entries, the last heading along Y.
            FlatUtils.ComputeOrientations(FoldType.SimpleFoldDown, Vector3.UnitX, Vector3.UnitY, out var orIn, out var orOut);
            var fold = new FlatControlPoint(FoldType.SimpleFoldDown, new Point3(10, 0, 0), orIn, 4, 1) { OrientationOut = orOut };
            var foldTrajectory = new Interpolator(0.2f).GetPointTrajectoryIn(fold).ToArray();
            Assert.Equal(5, foldTrajectory.Length);
            Assert.True(foldTrajectory.Last().Orientation.Direction.EqualsWithEps(Vector3.UnitY));

            var split = new FlatControlPoint(FoldType.Split, new Point3(10, 0, 0), Vector3Pair.UnitXZ, 4, 1);
            // With branch info 1, 2, false, the branch starts at (10,2,0) with width 1.
            split.SplitInfo["b"] = new FlatControlPoint.SplitPointInfo.BranchInfo(1, 2, false);
            var branchStart = split.SplitInfo.GetBranchPoint("b");
            Near(new Point3(10, 2, 0), branchStart.Coordinates, 1e-3f);
            Assert.Equal(1, branchStart.Width);
        }

        [Fact]
        public void MergesShellsSharingPoints()
        {
            var a = new[] { Point3.Zero, Point3.UnitX, Point3.UnitY };
            var b = new[] { Point3.UnitX, new Point3(1, 1, 0), Point3.UnitY };
            var faces = new[] { 3, 0, 1, 2 };
            var inPoints = new Point3ListList(new[] { new Point3List(a), new Point3List(b) });
            // Faces are a count followed by indices. With merging on, the shared points X and Y
            // collapse, leaving 4 points. The second triangle becomes 3, 1, 3, 2, where (1,1,0) is
            // the new index 3.
            ShellUtils.MergeShells(out Point3[] points, out int[] merged, out TCoord[] _, inPoints, new List<int[]> { faces, faces }, new List<TCoord[]> { null, null }, true);
            Assert.Equal(4, points.Length);
            Assert.Equal(new[] { 3, 0, 1, 2, 3, 1, 3, 2 }, merged);

            // Without merging, every point is kept and the second triangle's indices are shifted
            // by 3.
            ShellUtils.MergeShells(out points, out merged, out TCoord[] _, inPoints, new List<int[]> { faces, faces }, new List<TCoord[]> { null, null }, false);
            Assert.Equal(6, points.Length);
            Assert.Equal(new[] { 3, 0, 1, 2, 3, 3, 4, 5 }, merged);

            var shells = new[] { Branch("a", Plain(0), Plain(10)), Branch("b", Plain(10), Plain(20)) };
            ShellUtils.MergeFlatShell(out var flatPoints, out var flatFaces, out var _, shells);
            // The two shells meet at x 10, and the expected count is the total minus 8 shared
            // vertices. Every face index must fall within the merged points.
            Assert.Equal(shells.Sum(s => s.Vertices.Sum(side => side.Count)) - 8, flatPoints.Length);
            Assert.True(flatFaces.Max() < flatPoints.Length);
        }

        [Fact]
        public void TransformsAndProjections()
        {
            var t = new Transform();
            t.TranslateBy(new Vector3(1, 2, 3));
            t.RotateBy(new Vector3(0, 0, HalfPi), new Point3(1, 2, 3));
            t.ScaleBy(new Vector3(2, 2, 2), new Point3(1, 2, 3));
            // UnitX is translated to (2,2,3), turned a quarter about (1,2,3) to (1,3,3), then
            // scaled by 2 about the same point to (1,4,3).
            Near(new Point3(1, 4, 3), t.Matrix * Point3.UnitX);
            Assert.True(t.Rotation.EqualsWithEps(new Vector3(0, 0, HalfPi)));
            Assert.True(t.Scale.EqualsWithEps(new Vector3(2, 2, 2)));
            // Reset returns to identity with no translation.
            t.Reset();
            Assert.True(t.Matrix.IsIdentity());
            Assert.True(t.Translation.EqualsWithEps(Vector3.Zero));

            // Scale applies before rotation: UnitX scales to (2,0,0), turns to (0,2,0), then moves
            // to (1,4,3).
            var turned = new Transform(Matrix4.FromTransform(Vector3.Zero, new Vector3(0, 0, HalfPi), new Vector3(2, 1, 1)));
            turned.Translation = new Vector3(1, 2, 3);
            Near(new Point3(1, 4, 3), turned.Matrix * Point3.UnitX);
            Assert.True(turned.Matrix.Scale.EqualsWithEps(new Vector3(2, 1, 1)));

            var moved = Matrix4Transform.Identity.TransformBy(Matrix4.FromTranslation(new Vector3(1, 2, 3)));
            // Transforming the identity by a translation yields just that translation.
            Near(new Point3(2, 2, 3), moved.Matrix * Point3.UnitX);

            // With no plane given, the projection drops the point onto z 0.
            Near(new Point3(1, 2, 0), ParallelProjection.ProjectPointOntoPlane(new Point3(1, 2, 5)));
            // The expected z of 1 matches the plane through (0,0,1), even with a normal of length
            // 2.
            Near(new Point3(1, 2, 1), ParallelProjection.ProjectPointOntoPlane(new Point3(1, 2, 5), new Plane(Point3.UnitZ, new Vector3(0, 0, 2))));
            // Projecting along (1,0,1) onto the plane z 1 moves (3,4,3) back by 2 along the
            // direction, to (1,4,1). The Plane overload gives the same result.
            var projector = ParallelProjection.ComputeParallelProjector(new Point3(0, 0, 1), Vector3.UnitX, Vector3.UnitY, new Vector3(1, 0, 1));
            Near(new Point3(1, 4, 1), projector * new Point3(3, 4, 3));
            Near(new Point3(1, 4, 1), ParallelProjection.ProjectPointOntoPlane(new Point3(3, 4, 3), new Plane(Point3.UnitZ, Vector3.UnitZ), new Vector3(1, 0, 1)));
        }
    }
}
