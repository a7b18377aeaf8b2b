using System.Collections.Generic;
using System.Linq;

using QUADATO.Harness.Common.Interfaces;
using QUADATO.Harness.MathLib.Graph.Algorithms;


namespace QUADATO.Harness.MathLib.Graph
{
    /// <summary>
    /// Non oriented graph, but allows multiple edges
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="NT"></typeparam>
    /// <typeparam name="ET"></typeparam>
    public abstract class NonOrientedGraph<T, NT, ET> : Graph<T, NT, ET>
        where T : class, IIDentifiable where NT : GraphNode<T> where ET : GraphNonOrientedEdge<T, NT>
    {
        protected NonOrientedGraph() { }

        /// <summary>
        /// GetEdgesFrom
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public override IEnumerable<ET> GetEdgesFrom(NT n)
        {
            return GetAllEdges(n);
        }
        /// <summary>
        /// GetEdgesTo
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public override IEnumerable<ET> GetEdgesTo(NT n)
        {
            return GetAllEdges(n);
        }

        /// <summary>
        /// Find all cycles in the graph
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<IEnumerable<ET>> FindCycles()
        {
            var cyclesInMultiGraph = new CyclesInMultiGraph<ET, NT, T>(this);
            return cyclesInMultiGraph.FindCycles();
        }

        /// <summary>
        /// Is graph a forest (all connected componenets are acyclic with connected to each other)
        /// </summary>
        /// <returns></returns>
        public bool? IsForest(bool forceUpdate = false)
        {
            var nodesConComp = GetConnectedComponents(forceUpdate).ToList();
            if (_edges == null || nodesConComp.Count == 0)
                return null;
            var nComp = nodesConComp.Count;
            var nodes = nodesConComp.SelectMany(g => g.GetNodes()).Count();
            var edges = nodesConComp.SelectMany(g => g.GetAllEdges()).Count();

            return (nodes - edges - nComp) == 0;
        }
    }
}
