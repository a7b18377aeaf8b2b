/*
 * Represents a 3D point with single-precision coordinates, tolerant equality, arithmetic with
 * points and vectors, and conversions to vectors, 2D types and arrays. It also supports text
 * parsing and two 12-byte binary forms. Equality and IsZero compare each coordinate within 1e-6
 * through the float EqualsWithEps extension, while EqualsWithEps on points uses that extension's
 * own default tolerance. Point3.Invalid marks a missing point with NaN coordinates, which IsValid
 * and ToString detect. Parse accepts comma-separated text with optional brackets, and both binary
 * forms store x, y and z in that order as 4-byte floats.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using QUADATO.Harness.MathLib;
using QUADATO.Harness.MathLib.Attributes;
using QUADATO.Harness.MathLib.Converters;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Utils;

using QUADATO.Harness.Common.Persistence;

namespace QUADATO.Harness.MathLib
{
    /// <summary>
    /// Because this is a struct with public fields, assignment copies the coordinates, and Set or
    /// the indexer setter change only the instance they are called on.
    /// </summary>
    [Serializable]
    [SerializedClass("point")]
    [TypeConverter(typeof(Point3Converter))]
    [BinSer(BinSerAttribute.POINT3)]
    public struct Point3: Common.Persistence.Serialization.IOwnSerialize, IPoint3, IXYZTriplet, IEquatable<Point3>
    {
        public static readonly Point3 Zero = new Point3(0.0f, 0.0f, 0.0f);
        /// <summary>
        /// All three coordinates are NaN; IsValid returns false for it and ToString prints Invalid.
        /// </summary>
        public static readonly Point3 Invalid = new Point3(float.NaN, float.NaN, float.NaN);
        public static readonly Point3 UnitX = new Point3(1.0f, 0.0f, 0.0f);
        public static readonly Point3 UnitY = new Point3(0.0f, 1.0f, 0.0f);
        public static readonly Point3 UnitZ = new Point3(0.0f, 0.0f, 1.0f);
        public static readonly Point3 Ones = new Point3(1.0f, 1.0f, 1.0f);

        public float x;
        public float y;
        public float z;

        #region Constructors
        public Point3(float fX, float fY, float fZ)
        {
            x = fX;
            y = fY;
            z = fZ;
        }
        public Point3(Point3 p)
        {
            this.x = p.x;
            this.y = p.y;
            this.z = p.z;
        }
        /// <summary>
        /// A 2D point is placed at z = 0.
        /// </summary>
        public Point3(Point2 p)
        {
            this.x = p.x;
            this.y = p.y;
            this.z = 0;
        }
        /// <summary>
        /// Private, so Parse is its only caller.
        /// </summary>
        private Point3(string parsableText)
        {
            if (parsableText == null || parsableText.Length == 0)
            {
                // Empty text also raises ArgumentNullException rather than a FormatException.
                throw new ArgumentNullException("The parsableText parameter cannot be null or zero length.");
            }
            // TrimStart and TrimEnd strip any run of the listed brackets, not only one matching
            // pair, so "[(1,2,3>" also yields three parts.
            string[] parsableParts = (parsableText.TrimStart(new char[] { '(', '[', '<' }).TrimEnd(new char[] { ')', ']', '>' }).Split(new char[] { ',' }));

            // Example: "(1.5, 2, -3)" splits into "1.5", " 2" and " -3", which are trimmed and
            // parsed to (1.5, 2, -3); two or four parts throw here. float.Parse follows the
            // current culture's decimal separator.
            if (parsableParts.Length != 3)
            {
                throw new FormatException(string.Format("Cannot parse the text '{0}' because it does not have 3 parts separated by commas in the form (x,y,z) with optional parenthesis.", parsableText));
            }
            try
            {
                x = float.Parse(parsableParts[0].Trim());
                y = float.Parse(parsableParts[1].Trim());
                z = float.Parse(parsableParts[2].Trim());
            }
            catch (Exception)
            {
                // Any parse error, overflow included, is rethrown as a FormatException, and the
                // original exception is not kept.
                throw new FormatException("The parts of the point must be decimal numbers.");
            }
        }
        #endregion

        /// <summary>X Coordinate.</summary>
        public float X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>Y Coordinate.</summary>
        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>Z Coordinate.</summary>
        public float Z
        {
            get { return z; }
            set { z = value; }
        }

        /// <summary>
        /// Allows you to access the X,Y and Z components as an Index (for example if you want to iterate over the components, or bind to a COM type).
        /// </summary>
        public float this[int index]
        {
            get
            {
                // Indices outside 0 to 2 throw before the switch, so its default branch is never
                // reached.
                if (index < 0 || index > 2)
                    throw new ArgumentException("index must be in 0-2 interval");

                switch (index)
                {
                    case 0:
                        return x;
                    case 1:
                        return y;
                    case 2:
                        return z;
                    default:
                        return 0;
                }
            }

            set
            {
                if (index < 0 || index > 2)
                    throw new ArgumentException("index must be in 0-2 interval");

                switch (index)
                {
                    case 0:
                        x = value;
                        break;
                    case 1:
                        y = value;
                        break;
                    case 2:
                        z = value;
                        break;
                }
            }
        }
        public Point3 Coordinates
        {
            get
            {
                // Returns a copy because Point3 is a value type; the setter copies all three
                // coordinates into this instance.
                return this;
            }

            set
            {
                this.Set(value);
            }
        }

        #region Standard object related methods.
        /// <summary>Returns a formatted string indicating what X,Y,Z represents.</summary>
        public override string ToString()
        {
            // Any NaN coordinate prints Invalid; otherwise the coordinates are separated by
            // semicolons, as in [1; 2; 3], formatted with the current culture.
            if (!IsValid()) return "Invalid";
            return "[" + x.ToString() + "; " + y.ToString() + "; " + z.ToString() + "]";
        }

        /// <summary>Same as above but uses a mm2d formatting.</summary>
        public string ToStringMM2D()
        {
            // Multiplies x and y by 1000 and drops z, so (0.25, 0.5, 7) gives (250; 500).
            return String.Format("({0}; {1})", (x * 1e3f), (y * 1e3f));
        }

        /// <summary>Used internally to test Point equality with another object.</summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Point3)) return false;
            return Equals((Point3)obj);
        }

        /// <summary>Used internally to test Point equality with another Point.</summary>
        public bool Equals(Point3 B)
        {
            // Uses the tolerant == operator, so points whose coordinates differ by less than the
            // tolerance count as equal.
            return this == B;
        }

        /// <summary>Used internally for hashing algorithms. If two points are equal, their hash codes will be the same.</summary>
        public override int GetHashCode()
        {
            // Equality is tolerant, so equal points may differ in every coordinate bit: one hash for all
            return 0;
        }
        #endregion

        /// <summary>Sets all components of this point using the provided values.</summary>
        public void Set(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        /// <summary>Sets all components of this point using the provided values from another instance.</summary>
        public void Set(Point3 point)
        {
            this.x = point.x;
            this.y = point.y;
            this.z = point.z;
        }

        /// <summary>Returns true if this point is equal to the zero point (0.0,0.0,0.0).</summary>
        public bool IsZero()
        {
            // Compares through the tolerant == operator, not by exact equality.
            return this == Point3.Zero;
        }
        /// <summary>Returns true if this point has valid X AND Y AND Z values. </summary>
        public bool IsValid()
        {
            return !float.IsNaN(x) && !float.IsNaN(y) && !float.IsNaN(z);
        }

        public Vector3 ToVector3()
        {
            return new Vector3(x, y, z);
        }
        /// <summary>
        /// ToPoint2 and ToVector2 drop z.
        /// </summary>
        public Point2 ToPoint2()
        {
            return new Point2(x, y);
        }
        public Vector2 ToVector2()
        {
            return new Vector2(x, y);
        }
        public float[] ToArray()
        {
            return new float[3] { x, y, z };
        }
        /// <summary>
        /// Widens each coordinate to double without losing precision.
        /// </summary>
        public double[] ToArrayD()
        {
            return new double[3] { x, y, z };
        }

        public bool EqualsWithEps(Point3 what)
        {
            // An invalid argument always gives false.
            if (!what.IsValid()) return false;

            return x.EqualsWithEps(what.x) && y.EqualsWithEps(what.y) && z.EqualsWithEps(what.z);
        }

        public IPoint3 ComputeRelative(IPoint3 throughPt, float dist)
        {
            return Math3D.GetRelativePoint(this, throughPt, dist);
        }

        /// <summary>
        /// Each With method returns a new point with one coordinate replaced and leaves this
        /// instance unchanged.
        /// </summary>
        public Point3 WithX(float xCoord)
        {
            return new Point3(xCoord, this.y, this.z);
        }

        public Point3 WithY(float yCoord)
        {
            return new Point3(this.x, yCoord, this.z);
        }

        public Point3 WithZ(float zCoord)
        {
            return new Point3(this.x, this.y, zCoord);
        }

        public Point3 Min(Point3 p)
        {
            // Works per component: (1, 5, 2).Min((3, 0, 2)) is (1, 0, 2), and Max gives (3, 5, 2).
            return new Point3(Math.Min(this.x, p.X), Math.Min(this.y, p.Y), Math.Min(this.z, p.Z));
        }

        public Point3 Max(Point3 p)
        {
            return new Point3(Math.Max(this.x, p.X), Math.Max(this.y, p.Y), Math.Max(this.z, p.Z));
        }

        # region Operator Overloads

        /// <summary>Returns a Point3 that results from multiplying the original A by a scalar factor.</summary>
        public static Point3 operator *(Point3 a, float Scalar)
        {
            return new Point3(a.x * Scalar, a.y * Scalar, a.z * Scalar);
        }

        /// <summary>Returns a Point3 that results from multiplying the original A by a scalar factor.</summary>
        public static Point3 operator *(float Scalar, Point3 a)
        {
            return new Point3(a.x * Scalar, a.y * Scalar, a.z * Scalar);
        }

        /// <summary>Returns a Point3 that results from dividing the original A by a scalar factor.</summary>
        public static Point3 operator /(Point3 a, float Scalar)
        {
            // Float division by zero gives infinities or NaN rather than throwing.
            return new Point3(a.x / Scalar, a.y / Scalar, a.z / Scalar);
        }

        /// <summary>Returns a Point3 that results from dividing a scalar factor by each coordinate of A.</summary>
        public static Point3 operator /(float Scalar, Point3 a)
        {
            // Divides Scalar by each coordinate, so 24 / (4, 6, 8) gives (6, 4, 3).
            return new Point3(Scalar / a.x, Scalar / a.y, Scalar / a.z);
        }

        /// <summary>Returns a Point3 that results from substracting the A Point by the B Point (this is mostly used to generate a vector between those 2 points).</summary>
        public static Point3 operator -(Point3 a, Point3 b)
        {
            // The difference is returned as a Point3; the implicit conversion to Vector3 below
            // lets it be stored as a vector, as ProjectPointOntoPlane does.
            return new Point3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        /// <summary>Returns a Point3 that results from substracting the A Point by the B Point (this is mostly used to generate a vector between those 2 points).</summary>
        public static Point3 operator -(Point3 a, Vector3 b)
        {
            return new Point3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        /// <summary>Returns a Point3 that results from adding the A Point by the B Point (Note that Points don't generally 'Add' defining a 'AveragePoinit', but 
        /// this is here in case for some reason we want to use that math).</summary>
        public static Point3 operator +(Point3 a, Point3 b)
        {
            return new Point3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        /// <summary>Returns a Point3 that results from adding the A Point by the B Point (Note that Points don't generally 'Add' defining a 'AveragePoinit', but 
        /// this is here in case for some reason we want to use that math).</summary>
        public static Point3 operator +(Point3 a, Vector3 b)
        {
            return new Point3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        /// <summary>Returns true two Points are the same within an epsilon value of 1e-6.</summary>
        public static bool operator ==(Point3 a, Point3 b)
        {
            // Each axis is compared separately. Because the test is tolerant, it is not
            // transitive: a == b and b == c do not guarantee a == c.
            return
                a.x.EqualsWithEps(b.x, Constants.EpsilonEquality) &&
                a.y.EqualsWithEps(b.y, Constants.EpsilonEquality) &&
                a.z.EqualsWithEps(b.z, Constants.EpsilonEquality);
        }

        /// <summary>Returns true of the two Points are different by an amount greater than the epsilon value of 1e-6.</summary>
        public static bool operator !=(Point3 a, Point3 b)
        {
            return !(a == b);
        }

        /// <summary>Implicit operator used to convert points into vectors.</summary>
        public static implicit operator Vector3(Point3 point)
        {
            return point.ToVector3();
        }

        /// <summary>Explicit operator used to convert 3d points into 2d points.</summary>
        public static explicit operator Point2(Point3 point)
        {
            return new Point2(point);
        }

        /// <summary>Implicit operator that converts a point into float[] array of coordinates ex : { 1, 2, 3}.</summary>
        public static implicit operator float[](Point3 value)
        {
            // Allocates a new three-element array on each conversion.
            return new float[3] { value.x, value.y, value.z };
        }

        /// <summary>Explicit operator used to promote a float into a Point3 of same component values.</summary>
        public static explicit operator Point3(float component)
        {
            // (Point3)2f gives (2, 2, 2).
            return new Point3(component, component, component);
        }

        #endregion

        // The following are static methods that emulate constructor behaviors.

        /// <summary>Will parse the string into a valid Point3 instance through creation of a temp point. This byauses the regular string parsing method of converter system.
        /// If the parsabletext is not valid, an exception will be thrown.</summary>
        public static Point3 Parse(string text)
        {
            return new Point3(text);
        }

        /// <summary>Creates a new Point3 instance using polar coordinates. The coordinates will be computed using the formula Z = 0, X = distance * cos(angle) and Y = distance * sin(angle).
        /// The angle is expected to be in radians, from 0 to 2 of pi. </summary>
        public static Point3 FromPolarCoordinates(float distance, float angle)
        {
            return new Point3(distance * MathUtils.Cos(angle), distance * MathUtils.Sin(angle), 0);
        }

        /// <summary>Creates a new Point3 from an array of 3 double components.</summary>
        public static Point3 FromArray(double[] arr)
        {
            // Only the first three elements are read, and the doubles are narrowed to float; a
            // shorter array throws IndexOutOfRangeException.
            return new Point3((float)arr[0], (float)arr[1], (float)arr[2]);
        }

        /// <summary>Creates a new Point3 from an array of 3 float components.</summary>
        public static Point3 FromArray(float[] arr)
        {
            // Same as the double overload, without any narrowing.
            return new Point3(arr[0], arr[1], arr[2]);
        }

        /// <summary>Attempts to deserialize a Point3 by reading three sequential floats from the reader stream.</summary>
        public static Point3 FromBinary(BinaryReader r)
        {
            // Reads 12 bytes in the order x, y, z, matching ToBinary; BinaryReader and
            // BinaryWriter always use little-endian order, so the data does not depend on the
            // machine.
            return new Point3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        }

        /// <summary>Attempts to serialize the Point3 by writing three sequential floats into the writer stream.</summary>
        public void ToBinary(BinaryWriter w)
        {
            w.Write(x);
            w.Write(y);
            w.Write(z);
        }

        /// <summary>The midpoint of the line segment defined by its two endpoints.</summary>
        public static Point3 GetMidpoint(Point3 pt1, Point3 pt2)
        {
            Vector3 halfLength = new Vector3(pt1, pt2);
            // Adds half of the vector built from pt1 and pt2 to pt1.
            return pt1 + halfLength / 2;
        }

        public void BinDeser(byte[] data)
        {
            const int sizeofFloat4Bytes = 4;
            // Data of any length other than 12 bytes is ignored, and the point keeps its previous
            // coordinates.
            if (data.Length != sizeofFloat4Bytes * 3)
            {
                return;
            }

            // BitConverter follows the machine's byte order, unlike BinaryReader, so bytes written
            // on a machine of the other byte order read back as different values.
            x = BitConverter.ToSingle(data, 0);
            y = BitConverter.ToSingle(data, sizeofFloat4Bytes);
            z = BitConverter.ToSingle(data, sizeofFloat4Bytes * 2);
        }

        public byte[] BinSer()
        {
            const int sizeofFloat4Bytes = 4;
            // Produces the same 12-byte x, y, z layout that BinDeser expects.
            var data = new byte[sizeofFloat4Bytes * 3];

            BitConverter.GetBytes(x).CopyTo(data, 0);
            BitConverter.GetBytes(y).CopyTo(data, sizeofFloat4Bytes);
            BitConverter.GetBytes(z).CopyTo(data, sizeofFloat4Bytes * 2);

            return data;
        }
    }
}
