/*
 * Pairs a major color with an optional minor color, and a single color converts implicitly into a
 * pair with an Invalid minor. Validity depends on the major color only, and the pair maps to a
 * code by concatenating the two-letter codes of both colors.
 */
using System;
using QUADATO.Harness.Common.Persistence;
using FColor = QUADATO.Harness.MathLib.Styling.FlexColor;

namespace QUADATO.Harness.MathLib.Styling
{
    [Serializable]
    [SerializedClass("multiColor")]
    public struct FlexMultiColor : IEquatable<FlexMultiColor>
    {
        [SerializedAttribute("maj")]
        public FlexColor Major;
        [SerializedAttribute("min")]
        public FlexColor Minor;

        /// <summary>
        /// Built through the implicit conversion, so both major and minor are Invalid.
        /// </summary>
        public static FlexMultiColor Invalid => FColor.Invalid;

        public FlexMultiColor(FColor col)
        {
            Major = col;
            Minor = FColor.Invalid;
        }

        public FlexMultiColor(FColor major, FColor minor)
        {
            Major = major;
            Minor = minor;
        }

        public bool IsValid()
        {
            return Major.IsValid();
        }

        /// <summary>
        /// Major and minor must not be same as well as validity of both must be satisfied for this method to return true
        /// </summary>
        /// <returns></returns>
        public bool IsTrueMulticolor()
        {
            // An Invalid minor, as left by the single-color constructor, gives false, and so do
            // equal major and minor colors.
            return Minor.IsValid() && Major != Minor;
        }

        /// <summary>
        /// An Invalid minor keeps its NaN RGB through ChangeAlpha, so it stays invalid.
        /// </summary>
        public FlexMultiColor ChangeAlpha(float alpha) => new FlexMultiColor(Major.ChangeAlpha(alpha), Minor.ChangeAlpha(alpha));
        public static string GetColorCode(FlexMultiColor mcolor)
        {
            // An invalid minor adds an empty string, so red alone gives "RD" and red with black
            // gives "RDBK".
            return FlexColor.GetColorCode(mcolor.Major) + FlexColor.GetColorCode(mcolor.Minor);
        }

        #region Object Overrides

        public override int GetHashCode()
        {
            return Major.GetHashCode() ^ Minor.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FlexMultiColor))
                return false;
            return Equals((FlexMultiColor)obj);
        }

        public bool Equals(FlexMultiColor other)
        {
            return other.Major == Major && other.Minor == Minor;
        }

        public override string ToString()
        {
            return String.Format("{0} ({1})", Major, Minor);
        }

        #endregion

        #region Overloaded Operators

        public static bool operator ==(FlexMultiColor u, FlexMultiColor v)
        {
            if (ReferenceEquals(u, null) || ReferenceEquals(v, null))
                return false;

            // When both majors are invalid the pair is equal without looking at the minors,
            // whereas Equals(FlexMultiColor) compares both.
            if (!u.IsValid() && !v.IsValid())
                return true;

            return u.Major == v.Major && u.Minor == v.Minor;
        }

        public static bool operator !=(FlexMultiColor u, FlexMultiColor v)
        {
            return !(u == v);
        }

        public static implicit operator FlexMultiColor(FColor col) { return new FlexMultiColor(col); }

        public static explicit operator FColor(FlexMultiColor mcol) { return mcol.Major; }

        #endregion
    }
}
