namespace QUADATO.Harness.MathLib
{
    /// <summary>
    /// The vertex count that starts each face record of a face list.
    /// </summary>
    public enum SimpleFace
    {
        Triangle = 3,
        Tetragon = 4
    }
}
