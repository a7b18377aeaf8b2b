/*
 * A 3x3 matrix with single-precision entries m[row][col], acting on column vectors (M * v). The
 * constructor from three vectors takes them as columns; the one from nine numbers takes them in
 * row order.
 */
using System;
using QUADATO.Harness.MathLib.Attributes;

namespace QUADATO.Harness.MathLib
{
    [Serializable]
    [BinSer(BinSerAttribute.MATRIX3)]
    public struct Matrix3
    {
        public static readonly Matrix3 Zero = new Matrix3(0, 0, 0, 0, 0, 0, 0, 0, 0);
        public static readonly Matrix3 Invalid = new Matrix3(
            float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN);

        public float m00, m01, m02;
        public float m10, m11, m12;
        public float m20, m21, m22;

        /// <summary>
        /// The entries in row order.
        /// </summary>
        public Matrix3(float m00, float m01, float m02,
                       float m10, float m11, float m12,
                       float m20, float m21, float m22)
        {
            this.m00 = m00; this.m01 = m01; this.m02 = m02;
            this.m10 = m10; this.m11 = m11; this.m12 = m12;
            this.m20 = m20; this.m21 = m21; this.m22 = m22;
        }

        /// <summary>
        /// The three vectors are the columns.
        /// </summary>
        public Matrix3(Vector3 column0, Vector3 column1, Vector3 column2)
            : this(column0.x, column1.x, column2.x, column0.y, column1.y, column2.y, column0.z, column1.z, column2.z)
        {
        }

        /// <summary>
        /// Column-major: index = col * 3 + row.
        /// </summary>
        public unsafe float this[int index]
        {
            get
            {
                if (index < 0 || index > 8)
                    throw new ArgumentOutOfRangeException("index");
                fixed (float* m = &m00)
                    return m[index % 3 * 3 + index / 3];
            }
            set
            {
                if (index < 0 || index > 8)
                    throw new ArgumentOutOfRangeException("index");
                fixed (float* m = &m00)
                    m[index % 3 * 3 + index / 3] = value;
            }
        }

        public double Determinant
        {
            get { return ((Algebra.Matrix)this).Determinant; }
        }

        /// <summary>
        /// The inverse matrix, or Invalid when this one is singular.
        /// </summary>
        public Matrix3 Inverse()
        {
            Algebra.Matrix inverse = ((Algebra.Matrix)this).Inverted();
            return inverse == null ? Invalid : (Matrix3)inverse;
        }

        public static Matrix3 operator -(Matrix3 m)
        {
            return new Matrix3(-m.m00, -m.m01, -m.m02, -m.m10, -m.m11, -m.m12, -m.m20, -m.m21, -m.m22);
        }

        public static Vector3 operator *(Matrix3 m, Vector3 v)
        {
            return new Vector3(
                m.m00 * v.x + m.m01 * v.y + m.m02 * v.z,
                m.m10 * v.x + m.m11 * v.y + m.m12 * v.z,
                m.m20 * v.x + m.m21 * v.y + m.m22 * v.z);
        }

        public static Point3 operator *(Matrix3 m, Point3 p)
        {
            return (m * p.ToVector3()).ToPoint3();
        }

        /// <summary>
        /// The upper-left block of a matrix with no translation and m33 = 1.
        /// </summary>
        public static explicit operator Matrix4(Matrix3 m)
        {
            return new Matrix4(m.m00, m.m01, m.m02, 0, m.m10, m.m11, m.m12, 0, m.m20, m.m21, m.m22, 0, 0, 0, 0, 1);
        }
    }
}
