/*
 * Holds a line's width, pattern and color in a serializable class, so instances are shared by
 * reference and Clone gives an independent copy.
 */
using System;
using QUADATO.Harness.Common.Persistence;


namespace QUADATO.Harness.MathLib.Styling
{
    #region Line styling

    /// <summary>
    /// HD dependency
    /// </summary>
    [Serializable]
    [SerializedClass( "linestyle" )]
    public class LineStyle
    {
        [SerializedAttribute( "w" )]
        public float Width;
        [SerializedAttribute( "pattern" )]
        public LPattern Pattern;
        [SerializedAttribute( "color" )]
        public FlexColor Color;

        public LineStyle()
        { }

        public LineStyle( float width, LPattern pattern, FlexColor color )
        {
            this.Width = width;
            this.Pattern = pattern;
            this.Color = color;
        }

        /// <summary>
        /// FlexColor is a struct, so the clone gets its own color value, and only the Texture and
        /// Image strings are shared.
        /// </summary>
        public LineStyle Clone() => new LineStyle() { Color = Color, Pattern = Pattern, Width = Width };
    }

    #endregion

}
