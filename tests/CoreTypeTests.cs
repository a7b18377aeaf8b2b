/*
 * Exercises the algebra value types: points, vectors, quaternions, rays, dense matrices, and the
 * linear and quadratic solvers. Each case is small and compared with values worked out by hand.
 * Each fact builds its own values. Vector comparisons go through the Near helper imported from
 * CurveAndCableTests, which allows a distance of 1e-4.
 */
using System;
using System.Linq;
using QUADATO.Harness.MathLib.Algebra;
using Xunit;
using static QUADATO.Harness.MathLib.Tests.CurveAndCableTests;

namespace QUADATO.Harness.MathLib.Tests
{
    public class CoreTypeTests
    {
        private const float HalfPi = (float)Math.PI / 2;

        [Fact]
        public void PointsAndVectorsComputeCompareParseAndSerialize()
        {
            var p = new Point3(1, 2, 3);
            Assert.Equal(new Point3(2, 4, 6), p + p);
            Assert.Equal(new Point3(0, 1, 2), p - new Vector3(1, 1, 1));
            // Dividing a scalar by a point divides componentwise: 24/4, 24/6 and 24/8.
            Assert.Equal(new Point3(6, 4, 3), 24 / new Point3(4, 6, 8));
            // Point equality uses a tolerance: an x difference of 5e-7 counts as equal, while 1e-5
            // does not.
            Assert.True(p == new Point3(1 + 5e-7f, 2, 3));
            Assert.False(p == new Point3(1 + 1e-5f, 2, 3));
            Assert.Equal(new Point3(1.5f, 2, -3), Point3.Parse("(1.5, 2, -3)"));
            // Parsing expects the parenthesised three-component form, and two bare numbers throw
            // FormatException.
            Assert.Throws<FormatException>(() => Point3.Parse("1, 2"));

            var copy = Point3.Zero;
            copy.BinDeser(p.BinSer());
            Assert.Equal(p, copy);
            // A 3-byte buffer leaves the point unchanged instead of throwing, unlike Vector2
            // below.
            copy.BinDeser(new byte[3]);
            Assert.Equal(p, copy);

            var v = new Vector3(3, 4, 0);
            Assert.Equal(5, v.Length);
            Assert.Equal(v, Vector3.Parse(v.ToString()));
            Assert.Equal(new Vector3(0, 0, 1), Vector3.UnitX.CrossProduct(Vector3.UnitY));
            // Rotate2D turns counter-clockwise: (3,4) rotated by π/2 becomes (−4,3).
            Near(new Vector3(-4, 3, 0), v.Rotate2D(HalfPi));
            // The oriented angle from X to Y is a positive π/2.
            Assert.Equal(HalfPi, (float)Vector3.UnitX.OrientedAngleToOtherVector(Vector3.UnitY), 5);
            // Opposite directions do not count as equal directions.
            Assert.False(Vector3.UnitX.DirectionEquals(-Vector3.UnitX, 1e-5f));
            var zero = Vector3.Zero;
            // Normalising a zero vector must still leave a valid vector.
            zero.Normalize();
            Assert.True(zero.IsValid());

            var v2 = new Vector2(1, 1);
            Assert.True(v2.IsParallelWith(new Vector2(2, 2)));
            // Opposite directions also count as parallel.
            Assert.True(v2.IsParallelWith(new Vector2(-3, -3)));
            Assert.False(v2.IsParallelWith(Vector2.UnitX));
            Assert.Equal(new Vector2(-1, 1), v2.GetRotated(Math.PI / 2));
            var back = Vector2.Zeros;
            back.BinDeser(new Vector2(3, 4).BinSer());
            Assert.Equal(new Vector2(3, 4), back);
            // Here a short buffer throws ArgumentException.
            Assert.Throws<ArgumentException>(() => back.BinDeser(new byte[3]));

            var p2 = Point2.Zero;
            p2.BinDeser(new Point2(5, 6).BinSer());
            Assert.Equal(new Point2(5, 6), p2);
            Assert.Equal(new Point2(4, 6), new Point2(1, 2) + new Point2(3, 4));
        }

        [Fact]
        public void QuaternionsRotateComposeAndInterpolate()
        {
            var q = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, HalfPi);
            Near(Vector3.UnitY, q * Vector3.UnitX);
            Near(-Vector3.UnitX, q * q * Vector3.UnitX);

            q.ToAngleAxis(out var angle, out var axis);
            Assert.Equal(HalfPi, angle, 5);
            Near(Vector3.UnitZ, axis);
            // Rotation reports the turn as angles about each axis, here π/2 about Z.
            Near(new Vector3(0, 0, HalfPi), q.Rotation);

            var fromMatrix = Quaternion.FromMatrix(q.ToMatrix());
            Near(q * Vector3.UnitY, fromMatrix * Vector3.UnitY);
            Assert.Equal(1, (q * q.Inverse()).w, 5);
            // Dividing the scalar 2 by q gives 2·q⁻¹, so its product with q has w equal to 2.
            Assert.Equal(2, (q * (2 / q)).w, 5);

            var quarter = (float)Math.PI / 4;
            Near(new Vector3((float)Math.Cos(quarter), (float)Math.Sin(quarter), 0), Quaternion.Slerp(0.5f, Quaternion.Identity, q) * Vector3.UnitX);
            // Lerp takes the parameter last and needs ToNormalized to give the same rotation as
            // Slerp, which takes the parameter first.
            Near(new Vector3((float)Math.Cos(quarter), (float)Math.Sin(quarter), 0), Quaternion.Lerp(Quaternion.Identity, q, 0.5f).ToNormalized() * Vector3.UnitX);
            // With all four control quaternions equal, Squad returns that rotation at any
            // parameter.
            Near(Vector3.UnitY, Quaternion.Squad(0.3f, q, q, q, q) * Vector3.UnitX);
            // At parameter 1, Slerp2 must return the target exactly.
            Assert.Equal(q, Quaternion.Slerp2(1, Quaternion.Identity, q));

            var log = q.Log();
            // The log of a unit quaternion is half the angle times the axis, so π/2 about Z gives
            // π/4 in z and 0 in w. Exp undoes it.
            Assert.Equal(quarter, log.z, 5);
            Assert.Equal(0, log.w);
            Assert.Equal(Quaternion.Zero, Quaternion.Identity.Log());
            Near(q * Vector3.UnitX, log.Exp() * Vector3.UnitX);
        }

        [Fact]
        public void RaysMeetParseAndGivePoints()
        {
            var ray = new Ray(Point3.Zero, new Vector3(5, 0, 0));
            var other = new Ray(new Point3(2, -1, 1), Vector3.UnitY);
            // The result is the shortest segment between the rays. It starts at (2,0,0) on the
            // first ray and points along +Z toward the other ray, and distance is its length, 1.
            var closest = ray.Intersects(other, out var distance);
            Assert.Equal(new Point3(2, 0, 0), closest.Origin);
            Assert.Equal(Vector3.UnitZ, closest.Direction);
            Assert.Equal(1, distance, 5);
            // The parameter is a distance along the unit direction: 3 gives (3,0,0) even though
            // the direction vector has length 5.
            Assert.Equal(new Point3(3, 0, 0), ray.GetPointOnRay(3));

            // Parallel rays give an invalid result, while rays that cross give a zero-length
            // direction.
            Assert.False(ray.Intersects(new Ray(Point3.UnitY, Vector3.UnitX)).IsValid());
            Assert.Equal(0, ray.Intersects(new Ray(Point3.Zero, Vector3.UnitY), out distance).Direction.Length);

            Assert.Equal(other, Ray.Parse(other.ToString()));
            Assert.Throws<FormatException>(() => Ray.Parse("Invalid"));
        }

        [Fact]
        public void DenseMatricesAndEquations()
        {
            var m = new Matrix(2, 2);
            m[0, 0] = 1; m[0, 1] = 2; m[1, 0] = 0; m[1, 1] = 1;
            var inverse = m.Inverted();
            // The inverse of [[1,2],[0,1]] is [[1,−2],[0,1]].
            Assert.Equal(new double[] { 1, -2 }, inverse.GetRow(0));
            Assert.Equal(new double[] { 0, 1 }, inverse.GetRow(1));
            // An all-zero, singular matrix inverts to null.
            Assert.Null(new Matrix(2, 2).Inverted());

            var m3 = (Matrix)new Matrix3(2, 0, 1, 1, 3, 0, 0, 1, 4);
            // Arguments are row-major: det = 2·(3·4 − 0·1) + 1·(1·1 − 3·0) = 25.
            Assert.Equal(25, m3.Determinant, 5);
            // Row 0 of the adjoint holds the cofactors of column 0: 12, −(0·4 − 1·1) = 1, and 0·0
            // − 1·3 = −3.
            Assert.Equal(new double[] { 12, 1, -3 }, m3.Adjoint().GetRow(0));
            m3.RemoveRow(0);
            m3.RemoveColumn(2);
            // Removing row 0 and column 2 leaves [[1,3],[0,1]], whose column 1 is {3,1}.
            Assert.Equal(new double[] { 3, 1 }, m3.GetCol(1));

            var wide = new Matrix(2, 3);
            wide.SetRow(0, new double[] { 1, 2, 3 });
            wide.SetRow(1, new double[] { 4, 5, 6 });
            // Matrix times column vector gives 1 − 3 and 4 − 6. Row vector times matrix sums the
            // rows: 5, 7, 9.
            Assert.Equal(new double[] { -2, -2 }, wide * new double[] { 1, 0, -1 });
            Assert.Equal(new double[] { 5, 7, 9 }, new double[] { 1, 1 } * wide);

            // The first argument is the size, followed by each row's coefficients and right-hand
            // side. Here 2x + y = 5 and x − y = 1 give (2,1).
            Assert.Equal(new[] { 2.0, 1.0 }, LinearSystemSolver.Solve(new LinearSystemMatrix(2, 2, 1, 5, 1, -1, 1)));
            // For the dependent rows x + y = 2 and 2x + 2y = 4, the expected answer sets the
            // second unknown to 0.
            Assert.Equal(new[] { 2.0, 0.0 }, LinearSystemSolver.Solve(new LinearSystemMatrix(2, 1, 1, 2, 2, 2, 4)));
            // Roots come larger first. A double root appears once, and no real roots give an empty
            // array.
            Assert.Equal(new[] { 2.0, 1.0 }, QuadraticEquationSolver.Solve(1, -3, 2));
            Assert.Equal(new[] { 1.0 }, QuadraticEquationSolver.Solve(1, -2, 1));
            Assert.Empty(QuadraticEquationSolver.Solve(1, 0, 1));
        }
    }
}
