/*
 * Holds a 3D box as min and max corners and offers corner and center points, sizes, growth by
 * points or boxes, translation and overlap tests. A box counts as valid only when both corners are
 * valid. For an invalid box, the sizes fall back to 0, Center to Point3.Invalid and Radius to NaN.
 * Add and SumBoxes treat an invalid box as empty and replace it with the first valid input. The
 * constructor orders the coordinates per axis, but the fields are public, so Normalize restores
 * that order after direct edits.
 */
using QUADATO.Harness.Common.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Lists;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Geometries
{
    [SerializedClass("m_box")]
    public struct Box
    {
        /// <summary>
        /// Starting value for SumBoxes, where the first valid box added replaces it.
        /// </summary>
        public static Box Invalid = new Box(Point3.Invalid, Point3.Invalid);
        public static Box Zero = new Box(Point3.Zero, Point3.Zero);


        [Serialized("min")] public Point3 min;
        [Serialized("max")] public Point3 max;

        public Box(Point3 min, Point3 max)
        {
            // Each axis is sorted on its own, so new Box((5,0,2),(1,3,0)) gets min (1,0,0) and max
            // (5,3,2).
            this.min = new Point3(Math.Min(min.x, max.x), Math.Min(min.y, max.y), Math.Min(min.z, max.z));
            this.max = new Point3(Math.Max(min.x, max.x), Math.Max(min.y, max.y), Math.Max(min.z, max.z));
        }

        public Box(IEnumerable<Box> boxes)
        {
            // A struct constructor may assign this wholesale; invalid boxes are skipped, so an
            // empty or all-invalid sequence leaves the result equal to Invalid.
            this = SumBoxes(boxes);
        }

        /// <summary>
        /// position of top left corner on z = min.z
        /// </summary>
        public Point3 LeftTopFront => new Point3(min.x, max.y, min.z);

        public Point3 CenterTopFront => new Point3(Center.X, max.y, min.z);

        /// <summary>
        /// position of top right corner on z = min.z
        /// </summary>
        public Point3 RightTopFront => new Point3(max.x, max.y, min.z);

        public Point3 RightCenterFront => new Point3(max.x, Center.y, min.z);

        /// <summary>
        /// position of bottom right corner on z = min.z
        /// </summary>
        public Point3 RightBottomFront => new Point3(max.x, min.y, min.z);

        /// <summary>
        /// position of bottom center on z = min.z
        /// </summary>
        public Point3 CenterBottomFront => new Point3(Center.x, min.y, min.z);

        /// <summary>
        /// position of bottom left corner of z = min.z
        /// </summary>
        public Point3 LeftBottomFront => min;

        /// <summary>
        /// position of left center on z = min.z
        /// </summary>
        public Point3 LeftCenterFront => new Point3(min.x, Center.y, min.z);

        /// <summary>
        /// gets center of bouding box
        /// </summary>
        public Point3 Center => IsValid() ? (min + max) * .5f : Point3.Invalid;

        /// <summary>
        /// Abs keeps sizes non-negative even if min and max were swapped by direct field edits.
        /// </summary>
        public float Height => IsValid() ? Math.Abs(max.Y - min.Y) : 0;

        public float Width => IsValid() ? Math.Abs(max.X - min.X) : 0;

        public float Depth => IsValid() ? Math.Abs(max.Z - min.Z) : 0;

        /// <summary>
        /// Half the distance between the two opposite corners min and max.
        /// </summary>
        public float Radius => IsValid() ? Math3D.Distance(max, min) * 0.5f : float.NaN;

        /// <summary>
        /// Bit 0 of i picks x, bit 1 picks y and bit 2 picks z, taking max when the bit is set; i =
        /// 5 (binary 101) gives (max.X, min.Y, max.Z), 0 gives min and 7 gives max, and higher bits
        /// are ignored.
        /// </summary>
        public Point3 this[int i]
        {
            get
            {
                return new Point3(
                    (i & 1) != 0 ? max.X : min.X,
                    (i & 2) != 0 ? max.Y : min.Y,
                    (i & 4) != 0 ? max.Z : min.Z);
            }
        }

        public override string ToString()
        {
            return IsValid() ? $"min={min} max={max}" : "Invalid";
        }

        public bool IsValid()
        {
            return min.IsValid() && max.IsValid();
        }

        public bool IsEmpty()
        {
            // Only a box collapsed to a single point is empty; a flat box with zero depth is not.
            return min == max;
        }

        public bool IsZero2D()
        {
            // Ignores z, so a box that spans only the z axis at the x-y origin still counts as
            // zero.
            return min.x.IsCloseToZero() && min.y.IsCloseToZero() && max.x.IsCloseToZero() && max.y.IsCloseToZero();
        }

        /// <summary>
        /// transforms bouding box (if it is not valid)
        /// so it has proper coordinates where min are really minimal and max are really maximal
        /// </summary>
        public void Normalize()
        {
            // Each axis is swapped on its own, so a box inverted on x alone gets only x changed.
            if (min.x > max.x)
            {
                float t = min.x;
                min.x = max.x;
                max.x = t;
            }
            if (min.y > max.y)
            {
                float t = min.y;
                min.y = max.y;
                max.y = t;
            }
            if (min.z > max.z)
            {
                float t = min.z;
                min.z = max.z;
                max.z = t;
            }
        }

        public Box ToNormalized()
        {
            // The struct copy is normalized, leaving this box untouched.
            var box = this;
            box.Normalize();
            return box;
        }

        public Sphere ToSphere()
        {
            return new Sphere(Center, Radius);
        }

        public Circle2 ToCircle()
        {
            return new Circle2(Center, 0.5f * Math2D.GetPointPointDistance(max, min));
        }

        /// <summary>adds point to bounding box</summary>
        public void Add(Vector3 v)
        {
            if (!v.IsValid()) return;
            // An invalid box acts as empty, so the first valid point turns it into a zero-size box
            // at that point.
            if (!IsValid())
            {
                min = (Point3)v;
                max = (Point3)v;
            }
            else
            {
                min = min.Min((Point3)v);
                max = max.Max((Point3)v);
            }
        }

        /// <summary>adds box to this bounding box</summary>
        public void Add(Box box)
        {
            // Invalid boxes are ignored and leave the bounds as they were.
            if (!box.IsValid()) return;
            if (!IsValid())
            {
                min = box.min;
                max = box.max;
            }
            else
            {
                min = min.Min(box.min);
                max = max.Max(box.max);
            }
        }

        /// <summary>translates the bouding box</summary>
        /// <param name="v">ranslation vector</param>
        public void Translate(Vector3 v)
        {
            // Both corners move by the same vector, so the size and the min/max order are kept.
            min.x += v.x; min.y += v.y; min.z += v.z;
            max.x += v.x; max.y += v.y; max.z += v.z;
        }

        public Point3List ToPointList()
        {
            Point3List ret = new Point3List(8);
            // Corners come in indexer order, so list position i matches the bit pattern of
            // this[i].
            for (int i = 0; i < 8; ++i) ret.Add(this[i]);
            return ret;
        }

        public Point3List ToPointList2D()
        {
            // The four points walk the rectangle outline in order; min and max keep their own z
            // while the other two corners use z = 0.
            return new Point3List(4)
            {
                min,
                new Point3(max.x, min.y, 0),
                max,
                new Point3(min.x, max.y, 0)
            };
        }

        /// <summary>
        /// Checks if boxes intersect
        /// </summary>
        /// <param name="box">box to be checked</param>
        public bool Intersects(Box box)
        {
            // The boxes miss only if one lies wholly beyond the other on some axis; the
            // comparisons are strict, so touching faces count as intersecting.
            if (box.max.X < min.X || box.min.X > max.X) return false;
            if (box.max.Y < min.Y || box.min.Y > max.Y) return false;
            if (box.max.Z < min.Z || box.min.Z > max.Z) return false;
            return true;
        }

        /// <summary>
        /// Treats points as a polygon in the x-y plane. It reports overlap when a point lies in the
        /// box, a box corner lies in the polygon, or an edge of each crosses. An empty sequence
        /// gives false.
        /// </summary>
        public bool Intersects(IEnumerable<Point3> points)
        {
            List<Point3> epoints = points.ToList(20);
            if (!epoints.Any()) return false;

            Point3List ourEdge = ToPointList2D();
            // Repeats the first corner so the loop below walks all four sides as consecutive
            // pairs.
            ourEdge.Add(ourEdge[0]);

            // Lambdas inside a struct cannot capture this, so a copy is captured instead.
            var thisBox = this;

            // Uses the 3D Contains, so a point outside the z range does not count here even if it
            // lies inside in x and y.
            if (points.Any(point => thisBox.Contains(point)))
                return true;

            // Indices 0 to 3 have bit 2 clear, giving the four corners at z = min.z.
            for (int i = 0; i < 4; i++)
            {
                if (Math2D.PointInPolygon(this[i], epoints))
                    return true;
            }

            // Closes the polygon so its last vertex pairs with the first.
            epoints.Add(epoints[0]);

            for (int i = 0; i < epoints.Count - 1; i++)
            {
                for (int k = 0; k < ourEdge.Count - 1; k++)
                {
                    Point3 intersection = Math2D.GetLineLineIntersection(epoints[i], epoints[i + 1], ourEdge[k], ourEdge[k + 1]);
                    if (intersection.IsValid())
                    {
                        // The intersection must also lie on both segments for the two edges to
                        // actually cross.
                        if (Math2D.IsPointOnLineSegment(intersection, ourEdge[k], ourEdge[k + 1]) &&
                            Math2D.IsPointOnLineSegment(intersection, epoints[i], epoints[i + 1]))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public bool Intersects2D(Box box)
        {
            // Same test as Intersects with the z axis left out.
            if (box.max.X < min.X || box.min.X > max.X) return false;
            if (box.max.Y < min.Y || box.min.Y > max.Y) return false;
            return true;
        }

        public bool Contains(Point3 point)
        {
            // Bounds are inclusive, so points on a face or corner are contained.
            return point.X >= min.X && point.X <= max.X &&
                   point.Y >= min.Y && point.Y <= max.Y &&
                   point.Z >= min.Z && point.Z <= max.Z;
        }

        public static Box SumBoxes(IEnumerable<Box> boxes)
        {
            var current = Invalid;

            // Starting from Invalid lets Add copy the first valid box whole; later ones only widen
            // it.
            foreach (var box in boxes.Where(box => box.IsValid()))
            {
                current.Add(box);
            }

            return current;
        }
    }
}
