using QUADATO.Harness.MathLib.Geometries;

namespace QUADATO.Harness.MathLib
{
    public interface IBoundable
    {
        Box BoundingBox { get; } //In World coordinates (Oriented)
        Box BoundingBoxLocal { get; } //In Local coordinates (lacking orientation)
        Sphere BoundingSphere { get; } //In World coordinates (Unoriented)
    }
}
