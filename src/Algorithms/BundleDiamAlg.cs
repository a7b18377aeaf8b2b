/*
 * Selectors; BundleDiameter.GetAlgorithms maps each BundleDiamAlg to a placing and a bounding
 * choice.
 */
namespace QUADATO.Harness.MathLib.Algorithms
{
    public enum BundleDiamAlg
    {
       TableAprox, WirePlacement
    };

    public enum BundlePlacingAlg
    {
        NoAlg, N2TryAll
    };

    public enum BundleBoundingAlg
    {
        TableAprox, Original
    }
}
