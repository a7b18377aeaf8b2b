/*
 * Pairs nodes: AddMapping records a pair, the indexer returns a node's partner, and
 * GetAllNodeMappings yields all pairs.
 */
using System.Collections.Generic;
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Comparers
{
    internal interface INodeMap<T, NT> where T : class, IIDentifiable where NT : GraphNode<T>
    {
        void AddMapping(NT nodeA, NT nodeB);
        NT this[NT node] { get; }
        IEnumerable<System.Tuple<NT, NT>> GetAllNodeMappings();
    }
}
