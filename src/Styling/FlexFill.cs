/*
 * Bundles a fill setting, meaning an on/off flag, a pattern, and background and fill colors, into
 * a serializable struct.
 */
using System;
using QUADATO.Harness.Common.Persistence;

namespace QUADATO.Harness.MathLib.Styling
{
    [Serializable]
    [SerializedClass("flexfill")]
    public struct FlexFill
    {
        [SerializedAttribute("enable")]
        public bool Enable;
        [SerializedAttribute("pattern")]
        public FPattern Pattern;
        [SerializedAttribute("bg")]
        public FlexColor BackgroundColor;
        [SerializedAttribute("fill")]
        public FlexColor FillColor;

        #region Inits
        /// <summary>
        /// Uses RSlant with a white background and black fill, so Default is disabled but ready to
        /// switch on; default(FlexFill) instead has Zero colors and the pattern's zero value.
        /// </summary>
        public FlexFill(bool enable)
        {
            Enable = enable;
            Pattern = FPattern.RSlant;
            BackgroundColor = FlexColor.White;
            FillColor = FlexColor.Black;
        }

        public FlexFill(bool enable, FPattern pattern, FlexColor backgroundColor, FlexColor fillColor)
        {
            Enable = enable;
            Pattern = pattern;
            BackgroundColor = backgroundColor;
            FillColor = fillColor;
        }

        #endregion

        #region Static props
        public static readonly FlexFill Default = new FlexFill(false);
        #endregion

        #region Object Overrides
        /// <summary>
        /// Joins the four fields with "; ", with the colors in their own ToString form.
        /// </summary>
        public override String ToString() =>
            $"{Enable.ToString()}; {Pattern.ToString()}; {BackgroundColor.ToString()}; {FillColor.ToString()}";
        #endregion
    }
}
