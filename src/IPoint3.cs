/*
 * Point holder with settable coordinates, relative point computation and a validity check.
 */
namespace QUADATO.Harness.MathLib
{
    public interface IPoint3
    {
        Point3 Coordinates { get; set; }
        IPoint3 ComputeRelative(IPoint3 throughPt, float dist);
        bool IsValid();
    }
}
