/*
 * Wraps a single text alignment value in a serializable struct, compares two instances by that
 * value alone, and translates it into a horizontal location where Left, Right and Center map
 * across and every other value becomes None.
 */
using System;
using QUADATO.Harness.Common.Persistence;

namespace QUADATO.Harness.MathLib.Styling
{
    [Serializable]
    [SerializedClass("flexjustify")]
    public struct FlexAlignment : IEquatable<FlexAlignment>
    {
        [SerializedAttribute("bj")]
        public TxtAlignment Alignment;

        /// <summary>
        /// Center is the starting alignment, while None marks an unset one; ToHLocation turns
        /// Invalid into TxtHLocation.None.
        /// </summary>
        public static readonly FlexAlignment Default = new FlexAlignment(TxtAlignment.Center);
        public static readonly FlexAlignment Invalid = new FlexAlignment(TxtAlignment.None);

        public FlexAlignment(TxtAlignment alignment)
        {
            this.Alignment = alignment;
        }

        public bool Equals(FlexAlignment other)
        { return other.Alignment == Alignment; }

        public TxtHLocation ToHLocation()
        {
            switch(Alignment)
            {
                case TxtAlignment.Left: return TxtHLocation.Left;
                case TxtAlignment.Right: return TxtHLocation.Right;
                case TxtAlignment.Center:
                    return TxtHLocation.Center;
                default:
                    return TxtHLocation.None;
            }
        }

        public static bool operator==(FlexAlignment u, FlexAlignment v)
        { return u.Equals(v); }

        public static bool operator!=(FlexAlignment u, FlexAlignment v)
        { return !(u == v); }
    }
}
