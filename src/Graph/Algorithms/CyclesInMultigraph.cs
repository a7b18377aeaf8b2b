/*
 * Searches a graph for cycles by a depth-first walk from the first node returned by GetNodes,
 * collecting each cycle as an array of edges. Each edge is followed at most once over the whole
 * search, because traversed edges go into a shared closed set; self-loops are skipped. Results are
 * computed on the first FindCycles call, and the same list is returned afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Algorithms
{
    /// <summary>
    /// finds cycles in a multigraph by depth-first traversal from its first node.
    /// </summary>
    /// <typeparam name="ET">edgetype</typeparam>
    public class CyclesInMultiGraph<ET, NT, T> where ET : GraphEdge<T, NT> where NT : GraphNode<T> where T : class, IIDentifiable
    {
        private readonly Graph<T, NT, ET> _graph;
        private readonly HashSet<ET> _closedEdges;
        private readonly NT _startNode;
        private List<IEnumerable<ET>> _cycles;

        public CyclesInMultiGraph(Graph<T, NT, ET> graph)
        {
            _graph = graph;
            _closedEdges = new HashSet<ET>();
            // Null for an empty graph, in which case FindCycles returns an empty list.
            _startNode = graph.GetNodes().FirstOrDefault(); //first vertex in graph
        }

        public IEnumerable<IEnumerable<ET>> FindCycles()
        {
            if (_cycles != null)
                return _cycles;

            _cycles = new List<IEnumerable<ET>>();

            if (_startNode != null)
                ExamineNode(_startNode, new ET[0], new HashSet<NT>());

            return _cycles;
        }

        private void ExamineNode(NT node, IEnumerable<ET> traveledEdges, HashSet<NT> examinedNodes)
        {
            // Copied so each branch holds only the nodes on its own path and not those of sibling
            // branches.
            examinedNodes = new HashSet<NT>(examinedNodes);
            examinedNodes.Add(node);

            var traveled = traveledEdges.ToArray();

            foreach(var edge in _graph.GetEdgesFrom(node)
                .WhereNot(IsLoop)
                .WhereNot(_closedEdges.Contains))
            {
                var otherNode = edge.GetOpositeDirected(node);
                // A null far end means the edge cannot be followed from this node, so it is
                // skipped.
                if (!ReferenceEquals(otherNode, null))
                {
                    // Closed before recursing, so the walk cannot come back over the same edge
                    // from the other end.
                    _closedEdges.Add(edge);
                    if (examinedNodes.Contains(otherNode))
                    {
                        // Reaching a node already on the current path closes a cycle: the edges
                        // BacktrackToNode keeps from the traveled path are followed by this
                        // closing edge.
                        var cycle = BacktrackToNode(traveled, otherNode).Append(edge).ToArray();
                        _cycles.Add(cycle);
                    }
                    else
                    {
                        ExamineNode(otherNode, traveled.Append(edge), examinedNodes);
                    }
                }
            }
        }

        private bool IsLoop(ET edge)
        {
            return edge.From.ID == edge.To.ID;
        }

        private IEnumerable<ET> BacktrackToNode(IEnumerable<ET> edges, NT node)
        {
            return edges.Reverse().AllBefore(e => ReferenceEquals(e.From, node) || ReferenceEquals(e.To, node)).Reverse();
        }
    }
}
