/*
 * Collects the cycles of an undirected graph by hooking the edge event of a depth-first search
 * that starts at the graph's first node. An edge that leads to an already explored node closes a
 * cycle and is cancelled. Any other edge records how its far node was reached. The result list is
 * cached, so later calls return the same list without searching again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common.Events;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Algorithms
{
	public class CyclesUndirected<ET, NT, T> where ET : GraphEdge<T, NT>
		where NT : GraphNode<T> where T : class, IIDentifiable
	{
		private readonly DepthFirstSearch<ET, NT, T> _alg;
		private readonly NT _startNode;

		/// <summary>
		/// Tree edge by which each node was first reached during the search; the start node has no
		/// entry.
		/// </summary>
		private Dictionary<NT, ET> _arrivedBy;
		private List<IEnumerable<ET>> _cycles;

		public CyclesUndirected(Graph<T, NT, ET> graph) {
			_alg = new DepthFirstSearch<ET, NT, T>(graph);
			_startNode = graph.GetNodes().FirstOrDefault();
		}

		/// <summary>
		/// Finds the cycles of an undirected graph with a depth first search
		/// starting at the first node of the graph.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<IEnumerable<ET>> FindCycles() {
			if (_cycles != null) return _cycles;

			_alg.BeforeEdgeProcessed += _alg_BeforeEdgeProcessed;

			_arrivedBy = new Dictionary<NT, ET>();
			_cycles = new List<IEnumerable<ET>>();
			if (_startNode == null) return _cycles;
			_alg.Traverse(_startNode);

			_alg.BeforeEdgeProcessed -= _alg_BeforeEdgeProcessed;
			return _cycles;
		}

		private void _alg_BeforeEdgeProcessed(object sender, CancelableEventArgs<Tuple<NT, ET>> e) {
            NT n = e.Object.Item1;
            ET edge = e.Object.Item2;
			NT oposite = edge.GetOposite(n);

			// Skips the edge by which n itself was reached, so walking back along the tree edge is
			// not counted as a cycle.
			if (ReferenceEquals(edge, _arrivedBy.TryGet(n))) return;
			if (_alg.ExploredNodes.Contains(oposite)) {
				// The cycle is built from the tree path leading from n back toward the root, cut
				// where AllBefore finds an edge touching oposite, reversed, and closed with the
				// current edge; cancelling keeps the search from following it.
				ET[] cycl = BacktrackToNode(ArrivalPath(n), oposite).Reverse().Append(edge).ToArray();
				_cycles.Add(cycl);
				e.Cancel = true;
			} else {
				_arrivedBy[oposite] = edge;
			}
		}

		private void _alg_AfterEdgeProcessed(object sender, Common.Events.EventArgs<Tuple<NT, ET>> e) {
		}

		private void _alg_BeforeNodeVisited(object sender, CancelableEventArgs<NT> e) {
		}

		private void _alg_AfterNodeVisited(object sender, Common.Events.EventArgs<NT> e) {
		}

		/// <summary>
		/// Follows the recorded arrival edges from node toward the start node, yielding the nearest
		/// edge first, and stops at the first node with no recorded edge.
		/// </summary>
		private IEnumerable<ET> ArrivalPath(NT node) {
			for (ET e; (e = _arrivedBy.TryGet(node)) != null; node = e.GetOposite(node))
				yield return e;
		}

		private IEnumerable<ET> BacktrackToNode(IEnumerable<ET> edges, NT node) {
			return edges.AllBefore(e => e.From == node || e.To == node);
		}
	}
}
