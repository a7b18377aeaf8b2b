/*
 * Holds the result of a rounded-corner calculation for one part of a segment; every property is
 * freely settable, and IsFirstPart is filled in by the segment logic after the calculation.
 */
namespace QUADATO.Harness.MathLib.Interpolation
{
  public class RoundedCornersSegmentParameters
  {
    public bool IsFirstPart { get; set; }

    public Point3 ArcStart { get; set; }

    public Point3 ArcEnd { get; set; }

    public float RealRadius { get; set; }

    public float AngleRadians { get; set; }

    public bool PointsAreInLine { get; set; }

    public bool RealRadiusIsZero { get; set; }
  }
}
