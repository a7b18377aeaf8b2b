/*
 * Tests the 4x4 and 3x3 matrix types. They check translation and rotation composition, inverses,
 * plane construction, recovery of the transform's parts, quaternion agreement, frame and direction
 * rotations, and column versus row construction of 3x3 matrices. Points are compared with the
 * shared Near helper.
 */
using System;
using Xunit;
using static QUADATO.Harness.MathLib.Tests.CurveAndCableTests;

namespace QUADATO.Harness.MathLib.Tests
{
    public class MatrixTests
    {
        [Fact]
        public void RotateTranslateInvertAndPlane()
        {
            // Applying m to (1,0,0) rotates it first to (0,1,0) and then translates it to (1,3,3),
            // so the rightmost factor acts first on a point.
            var m = Matrix4.FromTranslation(new Vector3(1, 2, 3)) * Matrix4.FromRotation((float)Math.PI / 2, Vector3.UnitZ);
            Near(new Point3(1, 3, 3), m * new Point3(1, 0, 0));
            Assert.True((m * m.Inverse()).IsIdentity());
            Near(new Point3(1, 0, 0), m.Inverse() * new Point3(1, 3, 3));

            // The three points, taken in order, turn counterclockwise seen from +Z, and all lie at
            // z=2. So the normal is +Z and D is -2, the negative of the normal's dot product with
            // a point on the plane.
            var plane = new Plane(new Point3(0, 0, 2), new Point3(1, 0, 2), new Point3(0, 1, 2));
            Assert.Equal(Vector3.UnitZ, plane.Normal);
            Assert.Equal(-2f, plane.D, 5);
        }

        [Fact]
        public void EulerAnglesAndQuaternionAgreeWithTheMatrix()
        {
            var angles = new Vector3(0.3f, -0.4f, 1.2f);
            var m = Matrix4.FromTransform(new Vector3(5, 6, 7), angles, new Vector3(2, 2, 2));
            // Euler angles and the uniform scale of 2 are read back within a tolerance, while
            // translation is compared exactly.
            Assert.True(m.Rotation.EqualsWithEps(angles));
            Assert.True(m.Scale.EqualsWithEps(new Vector3(2, 2, 2)));
            Assert.Equal(new Vector3(5, 6, 7), m.Translation);

            var q = Matrix4.FromRotation(angles).ToQuaternion();
            var v = new Vector3(1, 2, 3);
            // Both results are turned into points so Near can compare them with a tolerance.
            Near((Matrix4.FromRotation(angles) * v).ToPoint3(), (q * v).ToPoint3());
        }

        [Fact]
        public void FrameAndDirectionRotations()
        {
            // raw, unnormalized axes map X onto Y and Y onto -X
            var frame = Matrix4.FromRotation(new Vector3(2, 0, 0), new Vector3(0, 3, 0), Vector3.UnitY, -Vector3.UnitX);
            // Z, perpendicular to both frames, stays where it is.
            Near(new Point3(0, 1, 0), frame * new Point3(1, 0, 0));
            Near(new Point3(0, 0, 1), frame * new Point3(0, 0, 1));

            // Opposite directions need a half turn, and the third argument supplies its axis, so Z
            // stays fixed.
            var opposite = Matrix4.FromRotation(Vector3.UnitX, -Vector3.UnitX, Vector3.UnitZ);
            Near(new Point3(-1, 0, 0), opposite * new Point3(1, 0, 0));
            Near(new Point3(0, 0, 1), opposite * new Point3(0, 0, 1));

            // The target's length of 5 does not matter, and Y, perpendicular to both directions,
            // is left unchanged.
            var shortest = Matrix4.FromRotation(Vector3.UnitX, new Vector3(0, 0, 5));
            Near(new Point3(0, 0, 1), shortest * new Point3(1, 0, 0));
            Near(new Point3(0, 1, 0), shortest * new Point3(0, 1, 0));
        }

        [Fact]
        public void Matrix3ColumnsRowsAndInverse()
        {
            // The three-vector constructor fills columns, and the nine-number constructor fills
            // rows, so both multiply UnitZ into the third column (5,6,0).
            var columns = new Matrix3(new Vector3(1, 2, 3), new Vector3(0, 1, 4), new Vector3(5, 6, 0));
            var rows = new Matrix3(1, 0, 5, 2, 1, 6, 3, 4, 0);
            Assert.Equal(rows * Vector3.UnitZ, columns * Vector3.UnitZ);
            // Expanding along the first row gives 1*(0-24) + 5*(8-3) = 1.
            Assert.Equal(1.0, columns.Determinant, 5);
            var back = columns.Inverse() * (columns * new Vector3(1, -2, 3));
            Assert.True(back.EqualsWithEps(new Vector3(1, -2, 3)));
            // The single index counts down columns, so element 1 is column 0, row 1, which is 2.
            Assert.Equal(2, columns[1]);
            Assert.Equal(6.0, ((Algebra.Matrix)columns)[1, 2]);
            // Translation sits in the fourth column, so row 2 holds the z offset 7.
            Assert.Equal(7f, ((Matrix4)(Algebra.Matrix)(Matrix4.FromTranslation(new Vector3(5, 6, 7))))[2, 3]);
        }
    }
}
