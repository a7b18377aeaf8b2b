/*
 * Exposes a read-only System.Drawing color for a graph element.
 */
using System.Drawing;

namespace QUADATO.Harness.MathLib.Graph
{
    public interface IGraphEntityWithColor
    {
        Color Color { get; }

    }
}
