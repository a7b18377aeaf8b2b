/*
 * Arc kinds with Undefined at -1, so Simple is 0 and Composed is 1.
 */
namespace QUADATO.Harness.MathLib
{
    public enum NurbsEllipticArcType
    {
        Undefined = -1,
        Simple,
        Composed
    }
}
