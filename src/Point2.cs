/*
 * A 2D point of two floats with validity checks, arithmetic operators, conversion to 3D, vector
 * and polar forms, and a fixed 8-byte binary format. Equality through == and Equals is tolerant,
 * comparing each coordinate within EpsilonEquality. GetHashCode returns one constant so that
 * hashing stays consistent with this tolerant equality. BinSer writes x and then y as four-byte
 * floats, and BinDeser reads them back in the same order and rejects any other length. Invalid is
 * the NaN point, and IsValid also rejects infinite coordinates.
 */
using System;
using QUADATO.Harness.Common;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.Common.Persistence.Serialization;
using QUADATO.Harness.MathLib.Attributes;
using QUADATO.Harness.MathLib.Extensions;
using System.Runtime.InteropServices;

namespace QUADATO.Harness.MathLib
{
    [Serializable]
    [SerializedClass("pnt2")]
    [BinSer(BinSerAttribute.POINT2NEW)][StructLayout(LayoutKind.Sequential)]
    public struct Point2 :IOwnSerialize
    {
        public static readonly Point2 Invalid = new Point2(Single.NaN, Single.NaN);
        public static readonly Point2 Zero = new Point2(0f, 0f);
        public static readonly Point2 UnitX = new Point2(1f, 0f);
        public static readonly Point2 UnitY = new Point2(0f, 1f);
        public static readonly Point2 Ones = new Point2(1f, 1f);

        public float x, y;

        public Point2(float fX, float fY)
        {
            x = fX;
            y = fY;
        }

        public Point2(Point2 p)
        {
            x = p.x;
            y = p.y;
        }

        public Point2(Point3 p)
        {
            x = p.x;
            y = p.y;
        }

        public Point2(Vector3 v)
        {
            x = v.x;
            y = v.y;
        }

        public override bool Equals(object obj)
        {
            // The pattern match rejects null and other types before the tolerant == comparison.
            return obj is Point2 p && this == p;
        }

        public override int GetHashCode()
        {
            // Equality is tolerant, so equal points may differ in every coordinate bit: one hash for all
            return 0;
        }

        public Point3 ToPoint3()
        {
            return new Point3(x, y, 0.0f);
        }

        public Vector2 ToVector2()
        {
            return new Vector2(x, y);
        }

        public Vector3 ToVector3()
        {
            return new Vector3(x, y, 0.0f);
        }

        public Point2Polar ToPoint2Polar()
        {
            return new Point2Polar(this);
        }

        public override string ToString()
        {
            if (!IsValid())
                return "Invalid";
            return string.Format("({0}; {1})", x, y);
        }

        /// <summary>
        /// Builds a format such as "0.000" for decimalDigits 3, which shows at least one integer
        /// digit and exactly that many decimals, using the current culture's separator. Setting
        /// convertToMilimetres multiplies each value by 1000 first; for example, x = 0.0125 with 2
        /// digits prints 12.50.
        /// </summary>
        public string ToString(int decimalDigits, bool convertToMilimetres)
        {
            var s = new string('0', decimalDigits);
            var prefix = "0." + s;
            return "[" + (convertToMilimetres ? x*1000 : x).ToString(prefix) + "; " +
                   (convertToMilimetres ? y*1000 : y).ToString(prefix) + "]";
        }

        public bool IsValid()
        {
            return !IsNaN() && !IsInfinity();
        }

        /// <summary>
        /// Only NaN counts here, so an infinite point is neither IsValid nor IsInvalid.
        /// </summary>
        public bool IsInvalid()
        {
            return IsNaN();
        }

        public bool IsNaN()
        {
            return Single.IsNaN(x) || Single.IsNaN(y);
        }

        public bool IsInfinity()
        {
            return Single.IsInfinity(x) || Single.IsInfinity(y);
        }

        /// <summary>
        /// Returns false when the argument is NaN or infinite. Otherwise it compares each
        /// coordinate with EqualsWithEps's default tolerance, whereas == passes EpsilonEquality.
        /// </summary>
        public bool EqualsWithEps(Point2 what)
        {
            if (!what.IsValid())
                return false;
            return x.EqualsWithEps(what.x) && y.EqualsWithEps(what.y);
        }

        public static Point2 operator +(Point2 a, Point2 b)
        {
            return new Point2(a.x + b.x, a.y + b.y);
        }

        public static Point2 operator -(Point2 a, Point2 b)
        {
            return new Point2(a.x - b.x, a.y - b.y);
        }

        public static Point2 operator +(Point2 a, Vector2 b)
        {
            return new Point2(a.x + b.X, a.y + b.Y);
        }

        public static Point2 operator *(float scalar, Point2 point)
        {
            return new Point2(scalar*point.x, scalar*point.y);
        }

        public static Point2 operator *(Point2 point, float scalar)
        {
            return new Point2(point.x*scalar, point.y*scalar);
        }

        /// <summary>
        /// Dividing by zero follows float rules and yields infinite or NaN coordinates, which
        /// IsValid rejects.
        /// </summary>
        public static Point2 operator /(Point2 point, float scalar)
        {
            return new Point2(point.x/scalar, point.y/scalar);
        }

        public static Point2 operator -(Point2 a, Vector2 b)
        {
            return new Point2(a.x - b.X, a.y - b.Y);
        }

        /// <summary>
        /// Tolerant per coordinate, using EpsilonEquality (1e-06) for both x and y.
        /// </summary>
        public static bool operator ==(Point2 a, Point2 b)
        {
            return a.x.EqualsWithEps(b.x, Constants.EpsilonEquality) && a.y.EqualsWithEps(b.y, Constants.EpsilonEquality);
        }

        public static bool operator !=(Point2 a, Point2 b)
        {
            return !(a == b);
        }

        public static Point2 operator -(Point2 p)
        {
            return new Point2(-p.x, -p.y);
        }

        /// <summary>
        /// The implicit widening places the point on the z = 0 plane, the same as ToPoint3.
        /// </summary>
        public static implicit operator Point3(Point2 p)
        {
            return new Point3(p.x, p.y, 0.0f);
        }

        public static implicit operator float[] (Point2 value)
        {
            return new[] { value.x, value.y };
        }

        /// <summary>
        /// Expects exactly 8 bytes, with x at offset 0 and y at offset 4 in BitConverter's platform
        /// byte order. Any other length logs a failure and leaves the point unchanged.
        /// </summary>
        public void BinDeser(byte[] data)
        {
            int floatSize = sizeof (Single);
            if (data.Length != floatSize*2)
            {
                Log.Fail("data.length is incorrect");
                return;
            }
            x = BitConverter.ToSingle(data, 0);
            y = BitConverter.ToSingle(data, floatSize);
        }

        /// <summary>
        /// Mirrors BinDeser: returns an 8-byte array holding x and then y.
        /// </summary>
        public byte[] BinSer()
        {
            const int floatSize = sizeof (Single);
            var res = new byte[floatSize*2];
            BitConverter.GetBytes(x).CopyTo(res, 0);
            BitConverter.GetBytes(y).CopyTo(res, floatSize);
            return res;
        }
    }
}
