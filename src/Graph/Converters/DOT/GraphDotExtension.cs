/*
 * Exposes conversion of a typed graph to a DotGraph as an extension method, delegating all the
 * work to DotConverter.
 */
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Converters.DOT
{
	public static class GraphDotExtension
	{
		public static DotGraph ToDotGraph<T, NT, ET>(this Graph<T, NT, ET> graph) where T : class, IIDentifiable
            where NT : GraphNode<T>
            where ET : GraphEdge<T, NT>
        {
			// A fresh converter is built on each call, so no converter instance is shared between
			// conversions.
			DotConverter<T, NT, ET> conv = new DotConverter<T, NT, ET>(graph);
			return conv.Convert();
		}
	}

}
