/*
 * Serializable points of a polycylinder path. PolycylinderPoint carries a position and an
 * accumulated Length. PolycylinderControlPoint adds bend settings, the radius actually applied
 * when rounding, and a cache of interpolated points. Changing the position, the intersect flag or
 * the bend radius clears that cache, while RealRadius is set internally by the interpolation
 * without clearing it.
 */
using System;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Interpolation
{
    [SerializedClass("g_pcylCtrlPt")]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
    [Serializable]
    public class PolycylinderControlPoint : PolycylinderPoint, IDebuggerDisplayable
    {
        /// <summary>
        /// Sentinel value with an invalid position and a NaN radius.
        /// </summary>
        public static readonly PolycylinderControlPoint Invalid = new PolycylinderControlPoint(Point3.Invalid, false, float.NaN);

        /// <summary>
        /// Not persisted; it is rebuilt whenever a setter has cleared it to null.
        /// </summary>
        [NonSerialized]
        public Point3[] InterpolatedPoints;

        [Serialized("i")] protected bool _intersect;
        [Serialized("br")] protected float _bendRad;
        /// <summary>
        /// Stays NaN until a rounded corner writes the radius it really fitted.
        /// </summary>
        [Serialized("rr")] protected float _realRad = float.NaN;

        public PolycylinderControlPoint()
        {
        }

        public PolycylinderControlPoint(Point3 pos, bool intersect, float radius) : base(pos)
        {
            this._intersect = intersect;
            this._bendRad = radius;
        }

        public string DebuggerDisplay => "PolycylinderControlPoint [{0}]".FormatMe(Position);

        public override Point3 Position
        {
            get { return _position; }
            set
            {
                _position = value;
                InterpolatedPoints = null;
            }
        }

        public bool Intersect
        {
            get { return _intersect; }
            set
            {
                _intersect = value;
                InterpolatedPoints = null;
            }
        }

        public float BendRadius
        {
            get { return _bendRad; }
            set
            {
                _bendRad = value;
                InterpolatedPoints = null;
            }
        }

        public float RealRadius
        {
            get { return _realRad; }
            internal set { _realRad = value; }
        }

        /// <summary>
        /// Two control points are equal when their intersect flags match, their bend radii match
        /// within an epsilon (compared only when not intersecting) and their positions are equal. A
        /// plain PolycylinderPoint on the other side is never equal, whereas the base Equals
        /// compares positions only.
        /// </summary>
        public override bool Equals(PolycylinderPoint other)
        {
            if (!(other is PolycylinderControlPoint))
            {
                return false;
            }

            var cpt = (PolycylinderControlPoint)other;
            if ((cpt._intersect != _intersect) ||
                (!_intersect && !cpt._bendRad.EqualsWithEps(_bendRad)))
            {
                return false;
            }

            return base.Equals(cpt);
        }

        public static explicit operator PolycylinderControlPoint(Point3 p)
        {
            // A point converted from Point3 is intersecting with bend radius 0.
            return new PolycylinderControlPoint(p, true, 0);
        }

        public static implicit operator Point3(PolycylinderControlPoint ip)
        {
            // Dereferences ip, so converting a null reference throws NullReferenceException.
            return ip.Position;
        }
    }

    [SerializedClass("g_pcylPt")]
    [Serializable]
    public class PolycylinderPoint : IEquatable<PolycylinderPoint>, IPoint3, IWithRemovedFields
    {
        [Serialized("p")] protected Point3 _position;

        /// <summary>
        /// Stored as a double under "lenD"; older data with a float "len" field is mapped through
        /// InitializeRemovedFields.
        /// </summary>
        [Serialized("lenD")]
        public double Length;

        readonly RemovedFieldHandler _removedFieldHandler = new RemovedFieldHandler();

        public PolycylinderPoint()
        {
            // Without a position, a point starts out invalid, so IsValid reports false until one
            // is set.
            _position = Point3.Invalid;
            InitializeRemovedFields();
        }

        public PolycylinderPoint(Point3 pos)
        {
            _position = pos;
            InitializeRemovedFields();
        }

        void InitializeRemovedFields()
        {
            // Registers the removed float field "len" with a callback that widens its value into
            // Length.
            this.AddRemovedField("len", typeof(float), value => Length = (float)value, null);
        }

        public virtual Point3 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        // explicit from Point3 (could be dangerous)
        public static explicit operator PolycylinderPoint(Point3 p)
        {
            return new PolycylinderPoint(p);
        }

        public static implicit operator Point3(PolycylinderPoint ip)
        {
            return ip.Position;
        }

        public static Point3 operator +(PolycylinderPoint a, PolycylinderPoint b)
        {
            return a._position + b._position;
        }

        public static PolycylinderPoint operator +(PolycylinderPoint a, Point3 pt)
        {
            // Always returns a plain PolycylinderPoint, even when a is a control point.
            return (PolycylinderPoint)(a._position + pt);
        }


        #region IEquatable<PolycylinderPoint> Membres

        public virtual bool Equals(PolycylinderPoint other)
        {
            // Positions are compared with Math3D.PointEqual, and a null argument gives false.
            return other != null && Math3D.PointEqual(_position, other._position);
        }

        #endregion

        #region IPoint3 Membres

        public Point3 Coordinates
        {
            get { return _position; }
            // The setter goes through the virtual Position, so for control points it also clears
            // InterpolatedPoints; the getter reads the field directly.
            set { Position = value; }
        }

        public IPoint3 ComputeRelative(IPoint3 throughPt, float dist)
        {
            // Delegates to Math3D.GetRelativePoint with this point as the starting point.
            return Math3D.GetRelativePoint(this, throughPt, dist);
        }

        public bool IsValid()
        {
            return _position.IsValid();
        }

        #endregion

        public IVersionDeserializer RemovedFieldHandler => _removedFieldHandler;
    }
}
