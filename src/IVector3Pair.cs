/*
 * Exposes a read-only orientation given as a Vector3Pair.
 */
namespace QUADATO.Harness.MathLib
{
    public interface IVector3Pair
    {
         Vector3Pair Orientation { get; }
    }
}
