/*
 * Sets OpenListDFS as the open list for the shared traversal, so Traverse visits nodes in the
 * order that list returns them.
 */
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Algorithms
{
    public class DepthFirstSearch<ET, NT, T> : TraversalSearchBase<ET, NT, T> where ET : GraphEdge<T, NT> where NT : GraphNode<T> where T : class, IIDentifiable
    {
        public DepthFirstSearch(Graph<T, NT, ET> graph)
            : base(graph)
        {
            _openQueue = new OpenListDFS<NT>();
        }
    }
}
