using System.Collections.Generic;
using System.Linq;

using QUADATO.Harness.Common.Interfaces;
using QUADATO.Harness.MathLib.Graph.Algorithms;


namespace QUADATO.Harness.MathLib.Graph
{
    /// <summary>
    /// Default oriented graph with GraphNode nodes and GraphOrientedEdge edges
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class OrientedGraph<T> : OrientedGraph<T, GraphNode<T>, GraphOrientedEdge<T, GraphNode<T>>>
        where T : class, IIDentifiable
    {
        public OrientedGraph() { }

        /// <summary>
        /// Create custom oriented edge instance
        /// </summary>
        /// <param name="n1"></param>
        /// <param name="n2"></param>
        /// <param name="cost"></param>
        /// <returns></returns>
        public override GraphOrientedEdge<T, GraphNode<T>> CreateEdge(GraphNode<T> n1, GraphNode<T> n2, double? cost)
        {
            return new GraphOrientedEdge<T, GraphNode<T>>(n1, n2, cost);
        }
    }

    /// <summary>
    /// Oriented graph
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="NT"></typeparam>
    /// <typeparam name="ET"></typeparam>
    public abstract class OrientedGraph<T, NT, ET> : Graph<T, NT, ET>
        where T : class, IIDentifiable where NT : GraphNode<T> where ET : GraphOrientedEdge<T, NT>
    {
        public OrientedGraph() { }

        /// <summary>
        /// Find utgoensde edges for node
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public override IEnumerable<ET> GetEdgesFrom(NT n)
        {
            return from edge in GetAllEdges(n) where n.Equals(edge.From) select edge;
        }
        /// <summary>
        /// Find incoming edges for node
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public override IEnumerable<ET> GetEdgesTo(NT n)
        {
            return from edge in GetAllEdges(n) where n.Equals(edge.To) select edge;
        }

        /// <summary>
        /// Find all cycles in the graph
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<IEnumerable<ET>> FindCycles()
        {
            var johnsons = new Johnson<ET, NT, T>(this);
            foreach (var cycle in johnsons.FindCycles())
            {
                var cyclearr = cycle.ToArray();
                var edges = new ET[cyclearr.Length-1];
                for (int i = 0; i < cyclearr.Length - 1; i++)
                    edges[i] = GetEdgesFrom(cyclearr[i]).FirstOrDefault(e => e.To.Equals(cyclearr[i+1]));
                yield return edges;
            }
        }
    }
}
