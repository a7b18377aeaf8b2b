/*
 * Represents a 3D vector with single-precision components: arithmetic, dot and cross products,
 * normalization, 2D rotation in the XY plane, spherical interpolation and text parsing. Equality
 * compares each component within 1e-6, as Point3 does. Vector3.Invalid marks a missing vector with
 * NaN components, which IsValid detects.
 */
using System;
using QUADATO.Harness.MathLib.Attributes;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib
{
    [Serializable]
    [BinSer(BinSerAttribute.VECTOR3)]
    public struct Vector3 : IEquatable<Vector3>
    {
        public static readonly Vector3 Zero = new Vector3(0.0f, 0.0f, 0.0f);
        public static readonly Vector3 Invalid = new Vector3(float.NaN, float.NaN, float.NaN);
        public static readonly Vector3 UnitX = new Vector3(1.0f, 0.0f, 0.0f);
        public static readonly Vector3 UnitY = new Vector3(0.0f, 1.0f, 0.0f);
        public static readonly Vector3 UnitZ = new Vector3(0.0f, 0.0f, 1.0f);
        public static readonly Vector3 NegativeUnitY = new Vector3(0.0f, -1.0f, 0.0f);
        public static readonly Vector3 NegativeUnitZ = new Vector3(0.0f, 0.0f, -1.0f);

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// The vector going from a to b (b - a).
        /// </summary>
        public Vector3(Point3 a, Point3 b)
        {
            x = b.x - a.x;
            y = b.y - a.y;
            z = b.z - a.z;
        }

        public float X
        {
            get { return x; }
            set { x = value; }
        }

        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        public float Z
        {
            get { return z; }
            set { z = value; }
        }

        public float Length
        {
            get { return (float)Math.Sqrt(LengthSquared); }
        }

        public float LengthSquared
        {
            get { return x * x + y * y + z * z; }
        }

        public bool IsValid()
        {
            return !float.IsNaN(x) && !float.IsNaN(y) && !float.IsNaN(z);
        }

        public bool IsZero()
        {
            return this == Zero;
        }

        public bool AllCloseToZero(float epsilon = Constants.EPSILON)
        {
            return x.IsCloseToZero(epsilon) && y.IsCloseToZero(epsilon) && z.IsCloseToZero(epsilon);
        }

        public bool IsOnes(float epsilon)
        {
            return x.EqualsWithEps(1f, epsilon) && y.EqualsWithEps(1f, epsilon) && z.EqualsWithEps(1f, epsilon);
        }

        /// <summary>
        /// Scales this vector to unit length; a vector of length 1e-5 or less is left as it is.
        /// </summary>
        public void Normalize()
        {
            float length = Length;
            if (length > Constants.EPSILON)
            {
                x /= length;
                y /= length;
                z /= length;
            }
        }

        public Vector3 ToNormalized()
        {
            Vector3 vec = this;
            vec.Normalize();
            return vec;
        }

        public float DotProduct(Vector3 other)
        {
            return x * other.x + y * other.y + z * other.z;
        }

        public Vector3 CrossProduct(Vector3 other)
        {
            return new Vector3(y * other.z - z * other.y, z * other.x - x * other.z, x * other.y - y * other.x);
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return a.CrossProduct(b);
        }

        public bool EqualsWithEps(Vector3 other)
        {
            return x.EqualsWithEps(other.x) && y.EqualsWithEps(other.y) && z.EqualsWithEps(other.z);
        }

        /// <summary>
        /// True when both vectors point the same way (opposite vectors do not).
        /// </summary>
        public bool DirectionEquals(Vector3 other, float eps)
        {
            return ToNormalized().DotProduct(other.ToNormalized()).EqualsWithEps(1f, eps);
        }

        /// <summary>
        /// Rotates counter-clockwise in the XY plane by the angle in radians; z is kept.
        /// </summary>
        public Vector3 Rotate2D(double angle)
        {
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            return new Vector3(cos * x - sin * y, sin * x + cos * y, z);
        }

        /// <summary>
        /// The perpendicular in the XY plane, turned counter-clockwise: (-y, x, 0).
        /// </summary>
        public Vector3 GetUpright2DV()
        {
            return new Vector3(-y, x, 0);
        }

        /// <summary>
        /// The signed angle in the XY plane from this vector to the other, counter-clockwise positive, in (-pi, pi].
        /// </summary>
        public double OrientedAngleToOtherVector(Vector3 other)
        {
            return Math.Atan2(x * other.y - y * other.x, x * other.x + y * other.y);
        }

        public Point3 ToPoint3()
        {
            return new Point3(x, y, z);
        }

        /// <summary>
        /// Spherical interpolation of direction and linear interpolation of length between a (t = 0) and b (t = 1).
        /// </summary>
        public static Vector3 Slerp(float t, Vector3 a, Vector3 b)
        {
            float lenA = a.Length;
            float lenB = b.Length;
            Vector3 na = a.ToNormalized();
            Vector3 nb = b.ToNormalized();
            float angle = (float)Math.Acos(MathUtils.Clamp(na.DotProduct(nb), -1f, 1f));
            float sin = (float)Math.Sin(angle);
            if (sin < Constants.EPSILON)
                return a + t * (b - a);
            Vector3 dir = ((float)Math.Sin((1 - t) * angle) / sin) * na + ((float)Math.Sin(t * angle) / sin) * nb;
            return (lenA + t * (lenB - lenA)) * dir;
        }

        /// <summary>
        /// Reads the form that ToString writes, "(x, y, z)"; brackets are optional.
        /// </summary>
        public static Vector3 Parse(string text)
        {
            return Point3.Parse(text).ToVector3();
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3 && this == (Vector3)obj;
        }

        public bool Equals(Vector3 other)
        {
            return this == other;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float scalar)
        {
            return new Vector3(a.x * scalar, a.y * scalar, a.z * scalar);
        }

        public static Vector3 operator *(float scalar, Vector3 a)
        {
            return new Vector3(a.x * scalar, a.y * scalar, a.z * scalar);
        }

        /// <summary>
        /// Componentwise product.
        /// </summary>
        public static Vector3 operator *(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 operator /(Vector3 a, float scalar)
        {
            return new Vector3(a.x / scalar, a.y / scalar, a.z / scalar);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return a.x.EqualsWithEps(b.x, Constants.EpsilonEquality) && a.y.EqualsWithEps(b.y, Constants.EpsilonEquality) && a.z.EqualsWithEps(b.z, Constants.EpsilonEquality);
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public static explicit operator Point3(Vector3 vector)
        {
            return vector.ToPoint3();
        }
    }
}
