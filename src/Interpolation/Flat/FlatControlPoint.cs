/*
 * A control point of a flat path: on top of position, orientation, width and height it carries a
 * fold type, two tau values and an info object chosen by type. Setting Type replaces that object
 * with a FoldedPointInfo for the fold types, a SplitPointInfo for Split, or none otherwise, and
 * hooks its OnDataModified to OnChanged, so edits made on the info reach this point. OnChanged
 * sets Dirty, which drops the cached Interpolated and InterpolatedSelf arrays and fires
 * OnDataModified for listeners. A split info mirrors this point's position, height and taus, and
 * builds one offset Plain control point per branch, cached until the info changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Lists;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Interpolation.Flat
{
    [Serializable]
    [SerializedClass("g_fpathctrlPt")]
    public class FlatControlPoint : FlatPoint, ICustomSerializable
    {
        [Serialized("ftype")] protected FoldType _type;
        [Serialized("fpInfo")] private FlatPointInfo _fpInfo;
        /// <summary>
        /// Index 0 backs TauIn and index 1 backs TauOut; the public constructor starts both at
        /// zero.
        /// </summary>
        [Serialized("tau")] private RealList _tau;

        /// <summary>
        /// Called with this point every time Dirty is set to true, which every OnChanged does.
        /// </summary>
        public Action<FlatControlPoint> OnDataModified;

        protected FlatControlPoint()
        {
        }

        /// <summary>
        /// The type goes straight into the field, and then the same two steps the Type setter runs
        /// are called explicitly: create the info object, then copy position, height and taus into
        /// it if it is a split info.
        /// </summary>
        public FlatControlPoint(FoldType type, Point3 pos, Vector3Pair orient, float width, float height)
            : base(pos, orient, width, height)
        {
            _type = type;
            _tau = new RealList(new float[2]);
            FPInfo = CreateFlatPointInfo(type);
            SyncPointInfo();
        }

        /// <summary>
        /// For these types OrientationOut is derived from OrientationIn, and the setter ignores
        /// writes.
        /// </summary>
        private bool OutOrientationFixed => Type == FoldType.Plain || Type == FoldType.Split || Type == FoldType.TerminalPoint;

        public override string DebuggerDisplay => "FlatControlPoint [{0}] {1} In: {2} Out: {3}".FormatMe(Type, Coordinates, OrientationIn, OrientationOut);

        /// <summary>
        /// After interpolation, the in and out coordinates are the first and last samples of
        /// InterpolatedSelf; before that, both equal Coordinates.
        /// </summary>
        public Point3 CoordinatesIn
        {
            get { return InterpolatedSelf ==null ? Coordinates : InterpolatedSelf.Select(fp => fp.Coordinates).First(); }
        }
        public Point3 CoordinatesOut
        {
            get { return InterpolatedSelf == null ? Coordinates : InterpolatedSelf.Select(fp => fp.Coordinates).Last(); }
        }

        public Vector3Pair OrientationIn
        {
            get { return Orientation; }
            set { Orientation = value; }
        }

        public Vector3Pair OrientationOut
        {
            // The fold types return the stored outgoing orientation, or OrientationIn if there is
            // no FoldInfo. TerminalPoint returns OrientationIn scaled by -1. Every other type,
            // including FoldUp, returns OrientationIn.
            get
            {
                switch (Type)
                {
                    case (FoldType.SimpleFoldDown):
                    case (FoldType.SimpleFoldUp):
                    case (FoldType.DoubleFoldDown):
                    case (FoldType.DoubleFoldUp):
                        return FoldInfo == null ? OrientationIn : FoldInfo.OrientationOut;

                    case (FoldType.Plain):
                    case (FoldType.Split):
                    case (FoldType.FoldUp):
                        return OrientationIn;

                    case (FoldType.TerminalPoint):
                        return -1.0f * OrientationIn;
                }
                return OrientationIn;
            }
            set
            {
                if (OutOrientationFixed)
                    return;

                // Types without a FoldInfo, such as FoldUp, also ignore writes.
                if (FoldInfo == null)
                    return;

                FoldInfo.OrientationOut = value;
                OnChanged();
            }
        }

        public OrientedPoint OrientedPointIn => new OrientedPoint(CoordinatesIn, OrientationIn);
        
        public OrientedPoint OrientedPointOut => new OrientedPoint(CoordinatesOut, OrientationOut);

        /// <summary>
        /// FlatPointIn and FlatPointOut build new points on each read, so changes made to them are
        /// not written back to this control point.
        /// </summary>
        public FlatPoint FlatPointIn => new FlatPoint(CoordinatesIn, OrientationIn, Width, Height);

        public FlatPoint FlatPointOut => new FlatPoint(CoordinatesOut, OrientationOut, Width, Height);


        /// <summary>
        /// Changing either tau goes through OnChanged, which marks the point dirty and copies the
        /// new value into a split info.
        /// </summary>
        public float TauIn
        {
            get { return _tau[0]; }
            set
            {
                _tau[0] = value;
                OnChanged();
            }
        }

        public float TauOut
        {
            get { return _tau[1]; }
            set
            {
                _tau[1] = value;
                OnChanged();
            }
        }

        public override FoldType Type
        {
            get { return _type; }
            // A real type change throws away the old info object, including its bend radius or
            // branch table, and starts with a fresh one. Assigning the current type keeps it.
            set
            {
                if (_type == value)
                    return;

                _type = value;

                FPInfo = CreateFlatPointInfo(_type);
                SyncPointInfo();
                Dirty = true;
            }
        }
        /// <summary>
        /// These are bitwise tests against the SimpleFoldDown and DoubleFoldDown values, not
        /// equality checks, so any type that shares a bit with those values counts as folded.
        /// </summary>
        public bool IsFolded => IsSingleFolded ||IsDoubleFolded;

        public bool IsSingleFolded => (Type &  FoldType.SimpleFoldDown) != 0;

        public bool IsDoubleFolded => (Type &  FoldType.DoubleFoldDown) != 0;

        public bool IsSplitPoint => Type == FoldType.Split;

        /// <summary>
        /// Each returns null when the info object is absent or of the other kind.
        /// </summary>
        public FoldedPointInfo FoldInfo => _fpInfo as FoldedPointInfo;

        public SplitPointInfo SplitInfo => _fpInfo as SplitPointInfo;

        private FlatPointInfo FPInfo
        {
            get { return _fpInfo; }
            // The old info's callback is unhooked before the swap, so a discarded info can no
            // longer mark this point changed; the new one is hooked to OnChanged.
            set
            {
                if (_fpInfo != null)
                    _fpInfo.OnDataModified = null;

                _fpInfo = value;
                if (_fpInfo != null)
                    _fpInfo.OnDataModified = OnChanged;
            }
        }

        /// <summary>
        /// BlockModifiedEvent stops these writes from calling back into OnChanged, which calls this
        /// method again. The split info still clears its cached branch points, because Position
        /// always receives a new OrientedPoint and its override clears the cache before the block
        /// is checked.
        /// </summary>
        private void SyncPointInfo()
        {
            var op = SplitInfo;
            if (op != null)
            {
                op.BlockModifiedEvent = true;
                op.Position = new OrientedPoint(Coordinates, Orientation);
                op.Height = Height;
                op.TauIn = TauIn;
                op.TauOut = TauOut;
                op.BlockModifiedEvent = false;
            }
        }

        /// <summary>
        /// Cached interpolation results, assigned outside this class; Dirty reads true while either
        /// one is null.
        /// </summary>
        public FlatPoint[] InterpolatedSelf { get; set; }

        public FlatPoint[] Interpolated { get; set; }

        protected override void OnChanged()
        {
            // Base handling runs first, then the caches are dropped and listeners are told, then a
            // split info is refreshed.
            base.OnChanged();
            Dirty = true;
            SyncPointInfo();
        }

        public bool Dirty
        {
            // Setting false does nothing, because the flag only clears once both arrays are
            // assigned. Setting true drops both caches and fires OnDataModified each time, even if
            // they were already null.
            get { return Interpolated == null || InterpolatedSelf == null; }
            set
            {
                if (!value)
                    return;

                Interpolated = null;
                InterpolatedSelf = null;

                if (IsSplitPoint)
                    SyncPointInfo();

                RaiseDataModified();
            }
        }

        protected void RaiseDataModified()
        {
            if (OnDataModified!= null)
                OnDataModified(this);
        }

        /// <summary>
        /// Length of the polyline through InterpolatedSelf, or 0 before interpolation.
        /// </summary>
        public double GetPointLenght()
        {
            return InterpolatedSelf==null ? 0 : Point3List.ComputeLength(InterpolatedSelf);
        }

        /// <summary>
        /// Down and up folds differ only in BendUp. FoldUp, Plain and TerminalPoint get no info
        /// object.
        /// </summary>
        private static FlatPointInfo CreateFlatPointInfo(FoldType type)
        {
            switch (type)
            {
                case (FoldType.Split):
                    return new SplitPointInfo();
                case (FoldType.SimpleFoldDown):
                case (FoldType.DoubleFoldDown):
                    return new FoldedPointInfo {BendUp = false};

                case (FoldType.SimpleFoldUp):
                case (FoldType.DoubleFoldUp):
                    return new FoldedPointInfo {BendUp = true};

                default:
                    return null;
            }
        }
        #region Serialization

        public void BeforeSerialize() {}
        public void AfterSerialize() {}
        public void BeforeDeserialize() {}

        /// <summary>
        /// Refills the split info's unmarked position and height from this point and hooks the
        /// info's callback again; Action fields carry no Serialized mark.
        /// </summary>
        public void AfterDeserialize()
        {
            SyncPointInfo();

            if (_fpInfo != null)
                _fpInfo.OnDataModified = OnChanged;
        }

        public bool ShouldSerialize(string fieldName)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Base of the per-type info objects. BlockModifiedEvent mutes the callback so the owning
        /// point can write several values without triggering itself.
        /// </summary>
        public abstract class FlatPointInfo
        {
            public bool BlockModifiedEvent = false;
            public Action OnDataModified;

            protected virtual void RaiseDataModified()
            {
                if (OnDataModified != null && !BlockModifiedEvent)
                    OnDataModified();
            }
        }

        [SerializedClass("fp_fpInfo")]
        public class FoldedPointInfo : FlatPointInfo
        {
            [Serialized("rad")] private float _rad;
            [Serialized("foldup")] private bool _foldUp;
            [Serialized("outO")] protected Vector3Pair _orientOut;

            public FoldedPointInfo()
            {
            }
         
            /// <summary>
            /// Each setter here raises the change callback even when the value is unchanged.
            /// </summary>
            public bool BendUp
            {
                get { return _foldUp; }
                set
                {
                    _foldUp = value;
                    RaiseDataModified();
                }
            }

            public float BendRad
            {
                get { return _rad; }
                set
                {
                    _rad = value;
                    RaiseDataModified();
                }
            }
            
            public Vector3Pair OrientationOut
            {
                get { return _orientOut; }
                set
                {
                    _orientOut = value;
                    RaiseDataModified();
                }
            }
        }

        [SerializedClass("fp_spInfo")]
        public class SplitPointInfo : FlatPointInfo
        {
            /// <summary>
            /// Shift along the path direction that keeps each branch point just off the split
            /// position.
            /// </summary>
            public const float OFFSET = 0.00001f;

            /// <summary>
            /// Width, side offset and in/out role of each branch, keyed by branch ID; this table is
            /// the split info's only serialized state.
            /// </summary>
            [Serialized("bOffset")] private BranchDict _bOffset;

            /// <summary>
            /// Branch points built by GetBranchPoint, reused until the next RaiseDataModified
            /// clears them.
            /// </summary>
            [NonSerialized] private Dictionary<string, FlatControlPoint> _branchPts;
            [NonSerialized] private OrientedPoint _oPoint;
            [NonSerialized] private float _h;

            public SplitPointInfo()
            {
                _bOffset = new BranchDict();
                _branchPts = new Dictionary<string, FlatControlPoint>();
            }

            public BranchInfo this[string branchID]
            {
                // An unknown ID reads as null instead of throwing. Setting adds or replaces the
                // entry and always raises a change.
                get
                {
                    BranchInfo bi;
                    _bOffset.TryGetValue(branchID, out bi);
                    return bi;
                }
                set
                {
                    if (_bOffset != null)
                        _bOffset[branchID] = value;

                    RaiseDataModified();
                }
            }

            /// <summary>
            /// Branches are split by IsInputBranch, each returned as a (info, ID) pair.
            /// </summary>
            public IEnumerable<Tuple<BranchInfo, string>> InBranches
            {
                get { return _bOffset.Where(kvp => kvp.Value.IsInputBranch).Select(kvp => new Tuple<BranchInfo, string>(kvp.Value, kvp.Key)); }
            }

            public IEnumerable<Tuple<BranchInfo, string>> OutBranches
            {
                get { return _bOffset.Where(kvp => !kvp.Value.IsInputBranch).Select(kvp => new Tuple<BranchInfo, string>(kvp.Value, kvp.Key)); }
            }

            public OrientedPoint Position
            {
                get { return _oPoint; }
                set
                {
                    // Reference comparison: an equal but new OrientedPoint still counts as a
                    // change and clears the branch cache.
                    if (ReferenceEquals(_oPoint, value))
                        return;

                    _oPoint = value;

                    RaiseDataModified();
                }
            }

            public float Height
            {
                get { return _h; }
                set
                {
                    // Compared with a tolerance, so a tiny height difference raises no change.
                    if (_h.EqualsWithEps(value))
                        return;

                    _h = value;

                    RaiseDataModified();
                }
            }

            /// <summary>
            /// Plain auto-properties: updating them raises no change and keeps the cached branch
            /// points.
            /// </summary>
            public float TauIn { get; set; }

            public float TauOut { get; set; }

            /// <summary>
            /// The side axis is normal × direction. A branch point sits Offset along that axis and
            /// OFFSET along the direction, reversed for input branches. For example, an input
            /// branch with offset 2 lands at Position − 0.00001·dir + 2·side. Its InterpolatedSelf
            /// is a two-sample segment: input branches end at the split position and output
            /// branches start there.
            /// </summary>
            public FlatControlPoint GetBranchPoint(string branch)
            {
                FlatControlPoint fcp;
                if (!_branchPts.TryGetValue(branch, out fcp))
                {
                    var dirIn = Position.Orientation.Direction.ToNormalized();
                    var normalIn = Position.Orientation.Normal.ToNormalized();
                    var sideIn = normalIn.CrossProduct(dirIn).ToNormalized();

                    var inBranch = this[branch].IsInputBranch;
                    if (inBranch)
                        dirIn *= -1;

                    var branchOffset = dirIn * OFFSET + sideIn * this[branch].Offset;

                    fcp = new FlatControlPoint(
                        FoldType.Plain,
                        Position.Coordinates + branchOffset,
                        Position.Orientation,
                        this[branch].Width,
                        Height) {                                   
                            TauIn = TauIn,
                            TauOut = TauOut
                        };

                    fcp.InterpolatedSelf = inBranch
                        ? new [] {fcp, new FlatPoint(Position.Coordinates, fcp.Orientation, fcp.Width, fcp.Height)}
                        : new [] {new FlatPoint(Position.Coordinates, fcp.Orientation, fcp.Width, fcp.Height), fcp};

                    _branchPts.Add(branch, fcp);
                }
                return fcp;
            }

            /// <summary>
            /// Returns a snapshot array, so later changes to the branch table do not affect it.
            /// </summary>
            public IEnumerable<string> GetBranchIDs()
            {
                return _bOffset.Keys.ToArray();
            }

            protected override void RaiseDataModified()
            {
                // The cache is cleared even when BlockModifiedEvent mutes the callback.
                _branchPts.Clear();

                base.RaiseDataModified();
            }

            [SerializedClass("fp_brDict")]
            public class BranchDict : Dictionary<string, BranchInfo>
            {
            }

            /// <summary>
            /// Width and offset stay NaN until set by the constructor or properties. The in/out
            /// role can only be set by the constructor or restored from stored data.
            /// </summary>
            [SerializedClass("fp_brInfo")]
            public class BranchInfo
            {
                [Serialized("in")] private bool _in = false;
                [Serialized("w")] private float _w = Single.NaN;
                [Serialized("off")] private float _off = Single.NaN;

                public BranchInfo()
                {
                        
                }

                public BranchInfo(float width, float offset, bool inputBranch) : this()
                {
                    _w = width;
                    _off = offset;
                    _in = inputBranch;
                }

                public float Width
                {
                    get { return _w; }
                    set { _w = value; }
                }

                public float Offset
                {
                    get { return _off; }
                    set { _off = value; }
                }

                public bool IsInputBranch
                {
                    get { return _in; }
                }
            }
        }
    }
}
