/*
 * Splits a path segment around two control points into one four-point Catmull-Rom piece, or into
 * two parts that are each either a Catmull-Rom point set or a three-point rounded corner. The
 * constructor does all the work, and callers only read the properties afterwards. Callers must
 * check InterpolateCatmullRomOnePiece to know whether PointsOnePiece or the two part arrays are
 * filled. They must also check each part's Catmull flag to know whether its rounded-corner
 * parameters exist.
 */
namespace QUADATO.Harness.MathLib.Interpolation
{
  public class InterpolationSegmentLogic
  {
    public const float Tau = 0.6f;

    public bool InterpolateCatmullRomOnePiece { get; private set; }

    public Point3[] PointsOnePiece { get; private set; }

    public bool FirstPartIsCatmull { get; private set; }

    public Point3[] PointsFirstPart { get; private set; }

    public RoundedCornersSegmentParameters FirstPartRoundedCornerParameters { get; private set; }

    public bool SecondPartIsCatmull { get; private set; }

    public Point3[] PointsSecondPart { get; private set; }

    public RoundedCornersSegmentParameters SecondPartRoundedCornerParameters { get; private set; }

    public InterpolationSegmentLogic(PolycylinderPoint p0, PolycylinderControlPoint p1, PolycylinderControlPoint p2, PolycylinderPoint p3, bool forceMiddlePoint = false)
    {
      this.FirstPartIsCatmull = p1.Intersect;
      this.SecondPartIsCatmull = p2.Intersect;
      // The segment stays one piece only when both control points have Intersect set and no middle
      // point is forced; otherwise it is cut at midpoint12 so each control point gets its own
      // part.
      this.InterpolateCatmullRomOnePiece = this.FirstPartIsCatmull && this.SecondPartIsCatmull && !forceMiddlePoint;
      if (this.InterpolateCatmullRomOnePiece)
      {
        this.PointsOnePiece = new Point3[4]
        {
          p0,
          p1,
          p2,
          p3
        };
      }
      else
      {
        // Midpoints between consecutive points become the part boundaries; for example, p1 at
        // (0,0,0) and p2 at (2,0,0) give midpoint12 at (1,0,0), where the first part ends and the
        // second begins.
        Point3 midpoint01 = 0.5f * (p0 + (PolycylinderPoint) p1);
        Point3 midpoint12 = 0.5f * ((PolycylinderPoint) p1 + (PolycylinderPoint) p2);
        Point3 midpoint23 = 0.5f * ((PolycylinderPoint) p2 + p3);
        if (this.FirstPartIsCatmull)
        {
          this.PointsFirstPart = new Point3[4]
          {
            midpoint01,
            p1,
            midpoint12,
            p2
          };
        }
        else
        {
          this.PointsFirstPart = new Point3[3]
          {
            midpoint01,
            p1,
            midpoint12
          };
          // Rounded-corner parameters are computed only for a non-Catmull part, so
          // FirstPartRoundedCornerParameters stays null when FirstPartIsCatmull is true.
          this.FirstPartRoundedCornerParameters = Interpolation.GetRoundedAlgoritmParameters(midpoint01, p1, midpoint12, p1.BendRadius);
          // The calculation does not set IsFirstPart, so it is set afterwards to record which half
          // of the segment these parameters describe.
          this.FirstPartRoundedCornerParameters.IsFirstPart = true;
        }
        if (this.SecondPartIsCatmull)
        {
          this.PointsSecondPart = new Point3[4]
          {
            p1,
            midpoint12,
            p2,
            midpoint23
          };
        }
        else
        {
          this.PointsSecondPart = new Point3[3]
          {
            midpoint12,
            p2,
            midpoint23
          };
          // As with the first part, these parameters stay null when SecondPartIsCatmull is true,
          // and IsFirstPart false marks them as the second half.
          this.SecondPartRoundedCornerParameters = Interpolation.GetRoundedAlgoritmParameters(midpoint12, p2, midpoint23, p2.BendRadius);
          this.SecondPartRoundedCornerParameters.IsFirstPart = false;
        }
      }
    }
  }
}
