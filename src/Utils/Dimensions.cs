/*
 * Builds the points of a linear dimension annotation between two points: extension lines, a
 * dimension line and arrowheads, plus the text's rotation and anchors. The first
 * ComputeDimensionCoordinates turns the text position into signed extension distances and an
 * extension direction. ComputeDimensionCoordinates_CorrectOuterText turns those into line ends and
 * arrow barbs, stretching the line under text placed outside the two points. ComputeDimensionLines
 * packs everything into segment pairs, and the list-returning overload runs the whole chain at
 * unit scale.
 */
using QUADATO.Harness.MathLib.Styling;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Point = System.Windows.Point;
using Vector = System.Windows.Vector;
#nullable disable warnings

namespace QUADATO.Harness.MathLib.Utils
{
    [SuppressMessage("ReSharper", "InconsistentNaming"), SuppressMessage("ReSharper", "NotAccessedField.Local")]
    public static class Dimensions
    {

        #region Dimension definition

        /// <summary>
        /// Auto and Align are handled identically; Horizontal measures the X span with extension
        /// lines along Y, and Vertical measures the Y span with extension lines along X.
        /// </summary>
        public enum DimOrientation
        {
            Auto,
            Align,
            Horizontal,
            Vertical,
        }

        #endregion

        #region Constants

        /// <summary>
        /// Sizes are writable statics, so a change affects every later call; most uses multiply
        /// them by scale.X, but DIM_PADDING is added unscaled in ComputeDimensionLines.
        /// </summary>
        public static float DIM_PADDING = 0.003f;
        public static float DIM_TEXT_PADDING = 0.002f;
        public static float DIM_TEXT_SPACE = 0.003f;
        public static float DIM_ARROW_LENGTH = 0.003f;
        public static float DIM_ARROW_ANGLE = 0.261799f;
        #endregion

        #region Computation of dimension

        public static void ComputeDimensionCoordinates(Point3 point1, Point3 point2, Point3 textPosition, DimOrientation orient, ref Point3 cross, ref TxtHLocation hLocation, ref TxtVLocation vLocation, ref float textRotation, Vector3 scale, out float dis1, out float dis2, out float angle)
        {
            float textPadding = DIM_TEXT_PADDING * scale.X;
            angle = Constants.HALF_PI;
            // These defaults remain when orient matches no case; in Auto/Align an invalid result
            // keeps them except angle, and hLocation and vLocation are only written on the
            // successful paths.
            dis1 = dis2 = 0;
            textRotation = 0f;
            switch (orient)
            {
                case DimOrientation.Auto:
                case DimOrientation.Align:

                    #region auto or align orientation
                    Vector3 d = new Vector3(point2.X - point1.X, point2.Y - point1.Y, point2.Z - point1.Z);
                    // Math2D.GetCrossLinesPoint receives a line through point1 along d turned a
                    // quarter turn in XY and a line through textPosition along d; the resulting
                    // cross is reused by the outer-text check.
                    cross = Math2D.GetCrossLinesPoint(point1, new Vector3(d.Y, -d.X, d.Z), textPosition, d);
                    // The extension lines later grow from each point in this direction, from cross
                    // toward the text.
                    angle = Math2D.GetAngleFromXAxis(cross, textPosition);
                    if (cross.IsValid() && !float.IsNaN(angle))
                    {
                        Point3 dim = textPosition - cross;
                        Vector3 dimVector = dim.ToVector3();
                        // Both sides share one distance, so the dimension line runs parallel to
                        // point1–point2; the padding stops it just short of the text.
                        dis1 = dis2 = dimVector.Length - textPadding;
                        // Offsets within 0.001 rad of an axis get fixed rotations and anchors; at
                        // angle 0 or 2π, for example, the text is turned 3π/2 and anchored at its
                        // bottom.
                        if (MathUtils.Abs(angle) < 0.001f || MathUtils.Abs(angle - Constants.TWO_PI) < 0.001f)
                        {
                            textRotation = Constants.THREE_HALVES_PI;
                            hLocation = TxtHLocation.Center;
                            vLocation = TxtVLocation.Bottom;
                        }
                        else if (MathUtils.Abs(angle - Constants.HALF_PI) < 0.001f)
                        {
                            textRotation = 0;
                            hLocation = TxtHLocation.Center;
                            vLocation = TxtVLocation.Bottom;
                        }
                        else if (MathUtils.Abs(angle - Constants.PI) < 0.001f)
                        {
                            textRotation = Constants.HALF_PI;
                            hLocation = TxtHLocation.Center;
                            vLocation = TxtVLocation.Bottom;
                        }
                        else if (MathUtils.Abs(angle - Constants.THREE_HALVES_PI) < 0.001f)
                        {
                            textRotation = 0;
                            hLocation = TxtHLocation.Center;
                            vLocation = TxtVLocation.Top;
                        }
                        else
                        {
                            // Off-axis text follows the measured direction, with d flipped when
                            // point2 is not right of point1, so the rotation comes from a vector
                            // pointing toward increasing X.
                            textRotation = Math2D.GetAngleFromXAxis(Point3.Zero, (Point3)(point2.X > point1.X ? d : -d));
                            // Any value other than 1–4 from AngleUtils.Quadrant leaves the anchors
                            // unchanged.
                            switch (AngleUtils.Quadrant(angle))
                            {
                                case 1:
                                case 2:
                                    hLocation = TxtHLocation.Center;
                                    vLocation = TxtVLocation.Bottom;
                                    break;
                                case 3:
                                case 4:
                                    hLocation = TxtHLocation.Center;
                                    vLocation = TxtVLocation.Top;
                                    break;
                            }
                        }
                    }
                    #endregion

                    break;
                case DimOrientation.Horizontal:

                    #region horizontal orientation
                    angle = Constants.HALF_PI;
                    textRotation = 0;
                    hLocation = TxtHLocation.Center;
                    vLocation = textPosition.Y < point1.Y && textPosition.Y < point2.Y ? TxtVLocation.Top : TxtVLocation.Bottom;
                    // The padding sign pulls the distance toward zero: with point1.Y 0 at unit
                    // scale, text at Y 10 gives Bottom and dis1 9.998, while text at Y -5 gives
                    // Top and dis1 -4.998.
                    float tpad = vLocation == TxtVLocation.Top ? textPadding : -textPadding;
                    dis1 = textPosition.Y - point1.Y + tpad;
                    dis2 = textPosition.Y - point2.Y + tpad;
                    #endregion

                    break;
                case DimOrientation.Vertical:

                    #region vertical orientation
                    angle = 0;
                    textRotation = Constants.HALF_PI;
                    hLocation = TxtHLocation.Center;
                    vLocation = TxtVLocation.Bottom;
                    // Text left of either point gets Bottom and positive padding; only text at or
                    // right of both points gets Top and negative padding.
                    if (textPosition.X < point1.X || textPosition.X < point2.X)
                        tpad = textPadding;
                    else
                    {
                        vLocation = TxtVLocation.Top;
                        tpad = -textPadding;
                    }
                    dis1 = textPosition.X - point1.X + tpad;
                    dis2 = textPosition.X - point2.X + tpad;
                    #endregion

                    break;
            }
        }
        /// <summary>
        /// point1A and point2A are the dimension line ends, point1AT and point2AT the drawn ends,
        /// and B/C each arrowhead's barbs; dis1, dis2 and angle are those the first
        /// ComputeDimensionCoordinates produced, as the last overload passes them.
        /// </summary>
        public static void ComputeDimensionCoordinates_CorrectOuterText(Point3 point1, Point3 point2, Point3 textPosition, Point3 cross, Vector3 textSize, DimOrientation orient, float dis1, float dis2, float angle, Vector3 scale, out Point3 point1AT, out Point3 point2AT, out Point3 point1A, out Point3 point1B, out Point3 point1C, out Point3 point2A, out Point3 point2B, out Point3 point2C)
        {
            point1AT = point1A = Math2D.GetRelativePoint(point1, dis1, angle);
            point2AT = point2A = Math2D.GetRelativePoint(point2, dis2, angle);
            #region analyzing if text overlap the dimension
            switch (orient)
            {
                case DimOrientation.Auto:
                case DimOrientation.Align:
                    float dd = (point1 - point2).ToVector3().Length;
                    // When text lies outside, the end on its side is pushed from the other end to
                    // the text distance plus half the text width and DIM_TEXT_SPACE, so the line
                    // runs under the whole text.
                    if ((cross - point1).ToVector3().Length > dd || (cross - point2).ToVector3().Length > dd)
                    {
                        if ((cross - point1).ToVector3().Length < (cross - point2).ToVector3().Length)
                        {
                            point1AT = Math2D.GetRelativePoint(point2A, point1A, (cross - point2).ToVector3().Length + (textSize.X / 2) + DIM_TEXT_SPACE * scale.X);
                        }
                        else
                        {
                            point2AT = Math2D.GetRelativePoint(point1A, point2A, (cross - point1).ToVector3().Length + (textSize.X / 2) + DIM_TEXT_SPACE * scale.X);
                        }
                    }
                    break;
                case DimOrientation.Horizontal:
                    // Example at unit scale: X values 0 and 10, text at 14 with width 4 is outside
                    // and nearer point2, so point2AT.X = 14 + 2.003 = 16.003, past the text edge
                    // at 16.
                    float d = MathUtils.Abs(point2.X - point1.X);
                    if (MathUtils.Abs(textPosition.X - point1.X) > d || MathUtils.Abs(textPosition.X - point2.X) > d)
                    {
                        if (MathUtils.Abs(textPosition.X - point1.X) < MathUtils.Abs(textPosition.X - point2.X))
                        {
                            point1AT.X = textPosition.X + (textPosition.X > point1.X ? 1 : -1) * (textSize.X / 2 + DIM_TEXT_SPACE * scale.X);
                        }
                        else
                        {
                            point2AT.X = textPosition.X + (textPosition.X > point2.X ? 1 : -1) * (textSize.X / 2 + DIM_TEXT_SPACE * scale.X);
                        }
                    }
                    break;
                case DimOrientation.Vertical:
                    d = MathUtils.Abs(point2.Y - point1.Y);
                    if (MathUtils.Abs(textPosition.Y - point1.Y) > d || MathUtils.Abs(textPosition.Y - point2.Y) > d)
                    {
                        if (MathUtils.Abs(textPosition.Y - point1.Y) < MathUtils.Abs(textPosition.Y - point2.Y))
                        {
                            point1AT.Y = textPosition.Y + (textPosition.Y > point1.Y ? 1 : -1) * (textSize.Y / 2 + DIM_TEXT_SPACE * scale.X);
                        }
                        else
                        {
                            point2AT.Y = textPosition.Y + (textPosition.Y > point2.Y ? 1 : -1) * (textSize.Y / 2 + DIM_TEXT_SPACE * scale.X);
                        }
                    }
                    break;
            }
            #endregion

            // Arrows sit at point1A and point2A, not the stretched ends; angle is recomputed as
            // the line direction, replacing the offset direction.
            angle = Math2D.GetAngleFromXAxis(point1A, point2A);
            // Point1's barbs lean toward point2A, putting the tip at point1A; adding π turns
            // point2's barbs back toward point1A.
            point1B = Math2D.GetRelativePoint(point1A, DIM_ARROW_LENGTH * scale.X, angle + DIM_ARROW_ANGLE);
            point1C = Math2D.GetRelativePoint(point1A, DIM_ARROW_LENGTH * scale.X, angle - DIM_ARROW_ANGLE);
            point2B = Math2D.GetRelativePoint(point2A, DIM_ARROW_LENGTH * scale.X, angle + DIM_ARROW_ANGLE + Constants.PI);
            point2C = Math2D.GetRelativePoint(point2A, DIM_ARROW_LENGTH * scale.X, angle - DIM_ARROW_ANGLE + Constants.PI);
        }

        /// <summary>
        /// Returns seven segments as consecutive pairs: two extension lines, the dimension line and
        /// four barbs. Extension lines overshoot by DIM_PADDING in their distance's sign; a zero
        /// distance gives Sgn 0 and no overshoot.
        /// </summary>
        public static List<Point3> ComputeDimensionLines(Point3 point1, Point3 point2, Point3 textPosition, Point3 cross, Vector3 textSize, DimOrientation orient, float dis1, float dis2, float angle)
        {
            ComputeDimensionCoordinates_CorrectOuterText(point1, point2, textPosition, cross, textSize, orient, dis1, dis2, angle, new Vector3(1f, 1f, 0), out Point3 point1AT, out Point3 point2AT, out Point3 point1A, out Point3 point1B, out Point3 point1C, out Point3 point2A, out Point3 point2B, out Point3 point2C);
            return new List<Point3>(14) {
                    point1, Math2D.GetRelativePoint(point1,dis1+MathUtils.Sgn(dis1)*DIM_PADDING,angle),
                    point2, Math2D.GetRelativePoint(point2,dis2+MathUtils.Sgn(dis2)*DIM_PADDING,angle),
                    point1AT,point2AT,
                    point1A,point1B,
                    point1A,point1C,
                    point2A,point2B,
                    point2A,point2C };
        }

        public static List<Point3> ComputeDimensionCoordinates(Point3 point1, Point3 point2, Point3 textPosition, Vector3 tsize, DimOrientation orient, ref TxtHLocation hLocation, ref TxtVLocation vLocation, ref float textRotation)
        {
            // cross stays Invalid for Horizontal and Vertical, and neither branch reads it.
            Point3 cross = Point3.Invalid;
            float dis1, dis2, angle = 0;
            ComputeDimensionCoordinates(point1, point2, textPosition, orient, ref cross, ref hLocation, ref vLocation, ref textRotation, new Vector3(1f, 1f, 0), out dis1, out dis2, out angle);
            return ComputeDimensionLines(point1, point2, textPosition, cross, tsize, orient, dis1, dis2, angle);
        }

        #endregion

    }
}
