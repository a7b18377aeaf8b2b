/*
 * Runs A* over a Graph from a start node to a goal node. It returns the edges of the found path in
 * travel order, or null when the open list empties without reaching the goal. Heuristic values are
 * computed once for every graph node before the search. The open list buckets (node, arriving
 * edge) pairs by estimated total cost and always expands the cheapest bucket. The closed list
 * remembers, per node, the pair that first reached it, and ComposePath follows those arriving
 * edges back from the goal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common.DataStructures;
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Algorithms
{
    public class AStar<ET, NT, T> where ET : GraphEdge<T, NT> where NT : GraphNode<T> where T : class, IIDentifiable
    {
        /// <summary>
        /// Passed to canUseEdge so a caller can reject an edge based on the edge used to reach the
        /// current node; PrevEdge is null at the start node.
        /// </summary>
        public class CanUseEdgeData
        {
            public ET PrevEdge { get; set; }
            public ET DesiredEdge { get; set; }
        }

        /// <summary>
        /// find the best path form start node to goal node. An concrete edge type can provide cost cost (which cost determines the path)
        /// Heuristic function must be admitable
        /// </summary>
        /// <param name="graph">graph in which to search</param>
        /// <param name="start">start node from which to search</param>
        /// <param name="goal">goal node</param>
        /// <param name="heuristic">heurestic function which must be admitable</param>
        /// <param name="canUseEdge">you can inject your own function which tells which edges can be used while composing path</param>
        /// <returns>heurestic path</returns>
        public static List<ET> Solve(Graph<T, NT, ET> graph, NT start, NT goal, Func<NT, NT, double> heuristic,
            Predicate<CanUseEdgeData> canUseEdge = null)
        {
            // Every graph node gets an entry, so start and goal must be graph nodes or the
            // dictionary lookups throw.
            var hMap = graph.GetNodes().ToDictionary(n => n, n => heuristic(n, goal));

            var open = new OpenList();
            var close = new CloseList();

            open.AddEdge(start, null, hMap[start]);
            while (open.Count > 0)
            {
                var opKv = open.Pop();
                // A bucket holds all entries sharing one estimate, and all of them are expanded
                // together.
                foreach (var node in opKv.Value)
                {
                    // A node may be queued several times through different edges; only the first
                    // entry popped is kept.
                    if (close.ContainsKey(node.First))
                        continue;

                    if (node.First.Equals(goal))
                        return ComposePath(node, close);

                    close.AddNode(node);
                    var edges = graph.GetEdgesFrom(node.First).Where(e => canUseEdge == null || canUseEdge(new CanUseEdgeData()
                    {
                        PrevEdge = node.Second,
                        DesiredEdge = e,
                    }));
                    foreach (var edge in edges)
                    {
                        var anotherEnd = edge.GetOposite(node.First);
                        open.AddEdge(anotherEnd, edge, ComputeEstimate(node.First, anotherEnd, edge, hMap, opKv.Key));
                    }
                }
            }

            return null;
        }

        private static double ComputeEstimate(NT start, NT end, ET edge, Dictionary<NT, double> h, double totalPreviousCost)
        {
            // The parent's key is g + h(parent), so subtracting h(parent) recovers g; e.g. key 7
            // with h(parent) = 4 and an edge of cost 2 to a node with h = 1 gives 7 - 4 + 2 + 1 =
            // 6.
            return totalPreviousCost - h[start] + GetEstimate(start, end, edge, h);
        }

        private static double GetEstimate(NT start, NT end, ET edge, Dictionary<NT, double> h)
        {
            // An edge without a cost counts as free.
            return (edge.Cost ?? 0) + h[end];
        }

        private static List<ET> ComposePath(ANode edge, CloseList closeList)
        {
            var path = new LinkedList<ET>();

            // The start entry carries no edge, which ends the walk.
            while (edge != null && edge.Second != null)
            {
                path.AddFirst(edge.Second);
                // Looks up the closed entry of the edge's far end, which is the node this edge was
                // taken from.
                if (!closeList.TryGetValue(GetStartNode(edge), out edge))
                    break;
            }

            return path.ToList();
        }

        private static NT GetStartNode(ANode edge)
        {
            return edge.Second.GetOposite(edge.First);
        }

        private class OpenList : SortedDictionary<double, List<ANode>>
        {
            public void AddEdge(NT destinationNode, ET edge, double estimate)
            {
                List<ANode> nodes;
                if (!TryGetValue(estimate, out nodes))
                {
                    nodes = new List<ANode>();
                    Add(estimate, nodes);
                }

                nodes.Add(new ANode(destinationNode, edge));
            }

            public KeyValuePair<double, List<ANode>> Pop()
            {
                // SortedDictionary keeps keys ascending, so the first key is the cheapest
                // estimate; Solve only pops while Count is positive.
                var payload = Keys.First();
                var res = new KeyValuePair<double, List<ANode>>(payload, this[payload]);
                Remove(payload);
                return res;
            }
        }

        private class CloseList : Dictionary<NT, ANode>
        {
            public void AddNode(ANode node)
            {
                Add(node.First, node);
            }
        }

        private class ANode : Pair<NT, ET>
        {
            public ANode(NT destinationNode, ET edge) : base(destinationNode, edge)
            {
            }
        }
    }
}
