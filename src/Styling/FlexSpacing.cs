using System;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.Common.Persistence;

namespace QUADATO.Harness.MathLib.Styling
{
    [Serializable]
    [SerializedClass("flexspacing")]
    public struct FlexSpacing : IEquatable<FlexSpacing>
    {
        public const float DefaultSpacing = 1.25f;

        /// <summary>
        /// Increment step when editing in UI dialogs.
        /// </summary>
        public const float IncrementStep = 0.25f;

        private const float CommonValue = 0.0f;
        private const Single InvalidValue = Single.NaN;

        [SerializedAttribute("sp")]
        private float _spacing;

        #region Statics
        
        /// <summary>
        /// Default spacing value.
        /// </summary>
        public static readonly FlexSpacing Default = new FlexSpacing(DefaultSpacing);

        /// <summary>
        /// Invalid marker. Ignored by appliers, declared as incorrect by IsValid property
        /// </summary>
        public static readonly FlexSpacing Invalid = new FlexSpacing(InvalidValue);

        /// <summary>
        /// Use common value.
        /// </summary>
        public static readonly FlexSpacing Common = new FlexSpacing(CommonValue);

        #endregion

        #region Inits

        public FlexSpacing(float spacing)
        {
            _spacing = spacing;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Check is spacing really exists.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !Spacing.IsInfinity() && !Single.IsNaN(Spacing) && Spacing.FloatGreatOrEqual(CommonValue);
            }
        }

        /// <summary>
        /// Effective spacing value.
        /// </summary>
        public Single Spacing
        {
            get { return _spacing; }
            set { this._spacing = value; }
        }

        #endregion

        #region Interface Implementation

        public bool Equals(FlexSpacing other)
        { return other.Spacing.EqualsWithEps(Spacing); }

        public static bool operator ==(FlexSpacing spacing1, FlexSpacing spacing2)
        { return spacing1.Equals(spacing2); }

        public static bool operator != (FlexSpacing spacing1, FlexSpacing spacing2)
        { return !(spacing1 == spacing2); }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
                return false;

            if (obj is FlexSpacing spacing)
                return Equals(spacing);

            return false;
        }

        public override int GetHashCode()
        {
            // Equals is tolerant, so equal spacings may differ in every bit: one hash for all
            return 0;
        }

        #endregion
    }
}
