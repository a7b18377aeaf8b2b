/*
 * Three read-write float components named X, Y and Z.
 */
namespace QUADATO.Harness.MathLib
{
    public interface IXYZTriplet
    {
        float X { get; set; }
        float Y { get; set; }
        float Z { get; set; }
    }
}
