/*
 * Pairs edges: AddMapping records a pair, the indexer returns an edge's partner, and
 * GetAllEdgeMappings yields every pair as a tuple.
 */
using System.Collections.Generic;
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Comparers
{
    internal interface IEdgeMap<T, NT, ET> where T : class, IIDentifiable where NT : GraphNode<T> where ET : GraphEdge<T, NT>
    {
        void AddMapping(ET edgeA, ET edgeB);
        ET this[ET edge] { get; }
        IEnumerable<System.Tuple<ET, ET>> GetAllEdgeMappings();
    }
}
