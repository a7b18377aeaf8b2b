/*
 * A serializable point carrying an orientation given as a pair of vectors, with conversion to and
 * from a matrix and interpolation between two such points. Rotations are measured against
 * Default's orientation (UnitXZ): ToMatrix rotates Default's pair onto this one, and FromMatrix
 * applies the matrix to Default's pair. Interpolation moves the position a given distance toward
 * the other point and turns the orientation by the same fraction of the rotation between the two
 * ends. The property setters call the overridable OnChanged hook; the constructors and the matrix
 * operator set the fields directly and do not.
 */
using System;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.Common.Persistence.Serialization;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib
{
    [Serializable]
    [SerializedClass("orPointCls")]
    public class OrientedPoint : IPoint3, IVector3Pair, IEquatable<OrientedPoint>, IWithRemovedFields
    {
        public static readonly OrientedPoint Invalid = new OrientedPoint(Point3.Invalid, Vector3Pair.Invalid);
        public static readonly OrientedPoint Default = new OrientedPoint(Point3.Zero, Vector3Pair.UnitXZ);

        [Serialized("p")]
        protected Point3 _pos;
        [Serialized("o")]
        protected Vector3Pair _orient;

        private readonly RemovedFieldHandler _removedFieldHandler = new RemovedFieldHandler();

        public OrientedPoint()
        {
            _pos = Point3.Invalid;
            _orient = Vector3Pair.Invalid;
        }

        public OrientedPoint(Point3 position, Vector3Pair orientation)
        {
            _pos = position;
            _orient = orientation;
        }

        public Point3 Coordinates
        {
            get { return _pos; }
            set
            {
                _pos = value;
                OnChanged();
            }
        }

        public Vector3Pair Orientation
        {
            get { return _orient; }
            set
            {
                _orient = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Empty hook run after Coordinates or Orientation is assigned, so a subclass can react to
        /// changes.
        /// </summary>
        protected virtual void OnChanged()
        {
        }

        public static OrientedPoint operator *(Matrix4 m, OrientedPoint op)
        {
            return new OrientedPoint(m*op._pos, m*op._orient);
        }

        public Matrix4 ToMatrix()
        {
            var rot = Matrix4.FromRotation(Default._orient, _orient);
            return Matrix4.FromTranslation(_pos.ToVector3())*rot;
        }

        /// <summary>
        /// The cast throws an InvalidCastException unless throughPt is an OrientedPoint. If this
        /// point's direction faces away from throughPt, the two ends swap and dist is measured from
        /// the other end; for example, a length of 10 and a dist of 3 become a dist of 7 from
        /// throughPt.
        /// </summary>
        public virtual IPoint3 ComputeRelative(IPoint3 throughPt, float dist)
        {
            float sgn = 0f;
            var op = this;
            var thrPtOP = (OrientedPoint) throughPt;
            var vec = new Vector3(op.Coordinates, thrPtOP.Coordinates);
            var len = vec.Length;
            vec *= 1f/len;
            if (vec.DotProduct(op.Orientation.Direction) < 0)
            {
                op = thrPtOP;
                thrPtOP = this;
                dist = len - dist;
            }
            return InterpolateOP(op, thrPtOP, dist, ref sgn);
        }

        public bool IsValid()
        {
            return _pos.IsValid() && _orient.IsValid();
        }

        public override string ToString()
        {
            return String.Format("Coord {0}, Orient [{1}]", _pos.ToString(), _orient.ToString());
        }

        public static OrientedPoint FromMatrix(Matrix4 m)
        {
            // The orientation passed here is replaced two lines below.
            var res = new OrientedPoint(m.Translation.ToPoint3(), Vector3Pair.UnitXY);
            // Zeroing the translation leaves only the rest of the matrix to act on Default's
            // orientation.
            m.Translation = Vector3.Zero;
            res._orient = m*Default._orient;
            return res;
        }

        public static Vector3Pair InterpolateOrientation(OrientedPoint opIn, OrientedPoint opOut, float t, ref float sgn)
        {
            return InterpolateOrientation(opIn.Orientation, opOut.Orientation, t, ref sgn);
        }

        /// <summary>
        /// Builds the rotation from orIn to orOut, turns it into an angle and an axis, and wraps
        /// the angle so that it lies within the pi range. It then scales the angle by t and applies
        /// it to orIn; for example, t = 0.5 with a 90° turn rotates orIn by 45°.
        /// </summary>
        public static Vector3Pair InterpolateOrientation(Vector3Pair orIn, Vector3Pair orOut, float t, ref float sgn)
        {
            var m = Matrix4.FromRotation(orIn, orOut);
            var q = m.ToQuaternion();
            float angle;
            Vector3 axis;
            q.ToAngleAxis(out angle, out axis);
            angle = AngleUtils.AngleWrapToPi(angle);
            angle *= t;
            return Matrix4.FromRotation(angle, axis)*orIn;
        }

        public static OrientedPoint InterpolateOP(OrientedPoint opIn, OrientedPoint opOut, float a, ref float sgn)
        {
            // The fraction is a divided by the full distance between the two points, so the
            // orientation turns in step with the position; for example, a = 2 with points 8 apart
            // gives t = 0.25.
            var resOr = InterpolateOrientation(opIn, opOut, a / Math3D.Distance(opIn, opOut), ref sgn);
            return new OrientedPoint(Math3D.GetRelativePoint(opIn.Coordinates, opOut.Coordinates, a), resOr);
        }

        public IVersionDeserializer RemovedFieldHandler
        {
            get { return _removedFieldHandler; }
        }
        /// <summary>
        /// The orientations are compared with their own Equals and the coordinates with the
        /// tolerant EqualsWithEps.
        /// </summary>
        public bool Equals(OrientedPoint other)
        {
            if (other != null)
                return other.Orientation.Equals(Orientation) && other.Coordinates.EqualsWithEps(Coordinates);
            return false;
        }
    }
}
