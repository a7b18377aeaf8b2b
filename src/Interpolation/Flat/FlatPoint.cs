/*
 * A path sample with a rectangular cross-section: an oriented point plus width, height, a
 * generated ID and a stored Length. The four profile corners are computed lazily and cached.
 * OnChanged clears that cache, and every Width or Height change goes through it. ComputeRelative
 * blends position through OrientedPoint.InterpolateOP and scales width and height linearly with
 * the distance ratio.
 */
using System;
using System.Diagnostics;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.DataHolders;
using QUADATO.Harness.MathLib.Lists;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Interpolation.Flat
{
    [Serializable]
    [SerializedClass("g_fpathPt")]
    [DebuggerDisplay("{DebuggerDisplay}")]
    public class FlatPoint : OrientedPoint, IIDentifiable, IDebuggerDisplayable
    {
        #region Serialized members

        [Serialized("w")] protected float _w;
        [Serialized("h")] protected float _h;
        [Serialized("id")] protected string _id;
        /// <summary>
        /// Distance to the next point on a trajectory, filled in by BranchPoints.GetTrajectory;
        /// stored as a double.
        /// </summary>
        [Serialized("lenD")] public double Length;
        #endregion

        private Point3[] _profile;

        /// <summary>
        /// Generates no ID; it only registers the mapping of the "len" field.
        /// </summary>
        protected FlatPoint()
        {
            InitializeRemovedFields();
        }

        public FlatPoint(FlatPoint fp) : this(fp.Coordinates, fp.Orientation, fp.Width, fp.Height)
        {
        }

        public FlatPoint(OrientedPoint orientedPt, float width, float height)
            : this(orientedPt.Coordinates, orientedPt.Orientation, width, height)
        {
        }

        public FlatPoint(Point3 pos, Vector3Pair orientIn, float width, float height) : base(pos, orientIn)
        {
            _w = width;
            _h = height;

            GenerateID();

            InitializeRemovedFields();
        }

        private void InitializeRemovedFields()
        {
            // A stored float value named "len" is cast and written into Length, so data holding
            // that field still loads.
            this.AddRemovedField("len", typeof (float),
                v => { Length = (float) v; },
                null);
        }

        /// <summary>
        /// Always Plain here, and setting is ignored; FlatControlPoint overrides both.
        /// </summary>
        public virtual FoldType Type
        {
            get { return FoldType.Plain; }
            set { }
        }

        public float Width
        {
            get { return _w; }
            set
            {
                _w = value;
                OnChanged();
            }
        }

        public float Height
        {
            get { return _h; }
            set
            {
                _h = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Each edge is two profile corners taken in this order: D then C for top, B then A for
        /// bottom, A then D for left, C then B for right.
        /// </summary>
        public Point3[] PointsTop
        {
            get
            {
                if (_profile == null)
                    ComputeProfile();
                return new[] {_profile[3], _profile[2]};
            }
        }

        public Point3[] PointsBottom
        {
            get
            {
                if (_profile == null)
                    ComputeProfile();
                return new[] {_profile[1], _profile[0]};
            }
        }

        public Point3[] PointsLeft
        {
            get
            {
                if (_profile == null)
                    ComputeProfile();
                return new[] {_profile[0], _profile[3]};
            }
        }

        public Point3[] PointsRight
        {
            get
            {
                if (_profile == null)
                    ComputeProfile();
                return new[] {_profile[2], _profile[1]};
            }
        }

        /// <summary>
        /// Returns the cached array itself, not a copy.
        /// </summary>
        public Point3[] Profile
        {
            get
            {
                if (_profile == null)
                    ComputeProfile();
                return _profile;
            }
        }

        public virtual string DebuggerDisplay => "FlatPoint {0} {1}".FormatMe(Coordinates, Orientation);

        /// <summary>
        /// Transforms position and orientation only. Width and height are kept, and the result gets
        /// a new ID.
        /// </summary>
        public static FlatPoint operator *(Matrix4 m, FlatPoint op)
        {
            return new FlatPoint(m*op._pos, m*op._orient, op.Width, op.Height);
        }

        public string ID => _id;

        private void GenerateID()
        {
            _id = GuidUtils.GenerateGUID();
        }

        protected override void OnChanged()
        {
            base.OnChanged();
            _profile = null;
        }

        /// <summary>
        /// ratio is dist over the straight distance to throughPt. For example, dist 2 toward a
        /// point 8 away, with widths 4 and 8, gives ratio 0.25 and width 4 + 0.25·4 = 5. throughPt
        /// must be a FlatPoint or the cast throws, and the tauOut filled in by InterpolateOP is
        /// discarded.
        /// </summary>
        public override IPoint3 ComputeRelative(IPoint3 throughPt, float dist)
        {
            float tauOut = 0;
            float ratio = dist/Math3D.Distance(this, throughPt);

            var fp2 = (FlatPoint) throughPt;

            var newPos = OrientedPoint.InterpolateOP(this, fp2, dist, ref tauOut);
            var width = Width + ratio*(fp2.Width - Width);
            var height = Height + ratio*(fp2.Height - Height);
            return new FlatPoint(newPos, width, height);
        }

        /// <summary>
        /// Local corners are built in the x–y plane with width along x and height along y, rotated
        /// from FlatUtils.DefaultOrientation to this orientation, then moved to Coordinates. For
        /// example, width 4 and height 2 give local corners (±2, ±1, 0), stored in the order A, B,
        /// C, D.
        /// </summary>
        public void ComputeProfile()
        {
            var transformMtx = Matrix4.FromRotation(FlatUtils.DefaultOrientation, Orientation);
            var c = Coordinates;
            var wHalf = Width*0.5f;
            var hHalf = Height*0.5f;
            _profile = new[]
            {
                ComputePoint(c, transformMtx, -wHalf, -hHalf), // A
                ComputePoint(c, transformMtx, +wHalf, -hHalf), // B
                ComputePoint(c, transformMtx, +wHalf, +hHalf), // C
                ComputePoint(c, transformMtx, -wHalf, +hHalf) // D
            };
        }

        private Point3 ComputePoint(Point3 center, Matrix4 transform, float wOffset, float hOffset)
        {
            return center + transform*new Point3(wOffset, hOffset, 0);
        }

        public FlatPoint GetMagnifiedPoint(float coef)
        {
            return GetMagnifiedPoint(coef, coef);
        }

        /// <summary>
        /// Same position and orientation with scaled width and height; the new point gets a fresh
        /// ID.
        /// </summary>
        public FlatPoint GetMagnifiedPoint(float wCoef, float hCoef)
        {
            return new FlatPoint(Coordinates, Orientation, wCoef*Width, hCoef*Height);
        }
    }
}
