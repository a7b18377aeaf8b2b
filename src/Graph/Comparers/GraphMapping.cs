/*
 * Holds a two-way correspondence between the nodes and between the edges of two graphs. Each pair
 * is stored in a forward and a backward dictionary, so a lookup works from either side. The
 * indexers search forward, then backward, and return null when nothing is mapped; ContainsMapping
 * and RemoveMapping rely on that. Clone copies the pairs into fresh dictionaries so that
 * MappingCreator can try out a mapping and drop it. IsValid hands the check to MappingValidator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Comparers
{
	public class GraphMapping<T, NT, ET> : INodeMap<T, NT>, IEdgeMap<T, NT, ET> 
		where T : class, IIDentifiable
		where NT : GraphNode<T>
		where ET : GraphEdge<T, NT>
	{
		private Dictionary<NT, NT> _nodeMap;
		private Dictionary<NT, NT> _nodeBackMap;
		private Dictionary<ET, ET> _edgeMap;
		private Dictionary<ET, ET> _edgeBackMap;

		public GraphMapping() {
			_nodeMap = new Dictionary<NT, NT>();
			_nodeBackMap = new Dictionary<NT, NT>();
			_edgeMap = new Dictionary<ET, ET>();
			_edgeBackMap = new Dictionary<ET, ET>();
		}

		/// <summary>
		/// Example: after AddMapping(a, b), this[a] returns b and this[b] returns a.
		/// </summary>
		public NT this[NT node] {
			get {
				NT mapped;
				if (_nodeMap.TryGetValue(node, out mapped)) return mapped;
				return _nodeBackMap.TryGetValue(node, out mapped) ? mapped : null;
			}
		}

		public ET this[ET edge] {
			get
            {
				ET mapped;
				if (_edgeMap.TryGetValue(edge, out mapped)) return mapped;
				return _edgeBackMap.TryGetValue(edge, out mapped) ? mapped : null;
			}
		}

		/// <summary>
		/// Sets a mapping for this and the 'target' node.
		/// </summary>
		/// <param name="nodeA"></param>
		/// <param name="nodeB"></param>
		public void AddMapping(NT nodeA, NT nodeB) {
			_nodeMap[nodeA] = nodeB;
			_nodeBackMap[nodeB] = nodeA;
		}

		public void AddMapping(ET edgeA, ET edgeB) {
			_edgeMap[edgeA] = edgeB;
			_edgeBackMap[edgeB] = edgeA;
		}

		/// <summary>
		/// The partner is read before anything is removed because nodeA may be either side. If
		/// nodeA is a forward key, that pair is removed in both maps; otherwise nodeA is treated as
		/// a back-map key.
		/// </summary>
		public void RemoveMapping(NT nodeA) {
			NT nb = this[nodeA];
			if (_nodeMap.Remove(nodeA)) {
				_nodeBackMap.Remove(nb);
			} else {
				_nodeBackMap.Remove(nodeA);
				_nodeMap.Remove(nb);
			}
		}
		public void RemoveMapping(ET edgeA) {
			ET eb = this[edgeA];
			if (_edgeMap.Remove(edgeA)) {
				_edgeBackMap.Remove(eb);
			} else {
				_edgeBackMap.Remove(edgeA);
				_edgeMap.Remove(eb);
			}
		}

		/// <summary>
		/// Returns if this has a mapping for this node
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public bool ContainsMapping(NT node) {
			return this[node] != null;
		}

		public bool ContainsMapping(ET edge) {
			return this[edge] != null;
		}

		public IEnumerable<Tuple<NT, NT>> GetAllNodeMappings() {
			return _nodeMap.Select(kvp => Tuple.Create(kvp.Key, kvp.Value));
		}

		public IEnumerable<Tuple<ET, ET>> GetAllEdgeMappings() {
			return _edgeMap.Select(kvp => Tuple.Create(kvp.Key, kvp.Value));
		}

		/// <summary>
		/// The new dictionaries are sized to the current counts. AddMapping then refills both
		/// directions from the forward maps, so the clone shares no dictionary with this instance.
		/// </summary>
		public GraphMapping<T, NT, ET> Clone() {
			GraphMapping<T, NT, ET> cl = new GraphMapping<T, NT, ET> {
				_edgeMap = new Dictionary<ET, ET>(_edgeMap.Count),
				_edgeBackMap = new Dictionary<ET, ET>(_edgeBackMap.Count),
				_nodeMap = new Dictionary<NT, NT>(_nodeMap.Count),
				_nodeBackMap = new Dictionary<NT, NT>(_nodeBackMap.Count)
			};
			GetAllNodeMappings().ForEach(t => cl.AddMapping(t.Item1, t.Item2));
			GetAllEdgeMappings().ForEach(t => cl.AddMapping(t.Item1, t.Item2));
			return cl;
		}

		public bool IsValid(Graph<T, NT, ET> graphA, Graph<T, NT, ET> graphB) {
			MappingValidator<T, NT, ET> val = new MappingValidator<T, NT, ET>(graphA, graphB);
			return val.IsMappingValid(this);
		}

		public string PrintMapping() {
			StringBuilder sb = new StringBuilder();
			// Writes the node pairs one per line as "A => B" using DebuggerDisplay, then a blank
			// line, then the edge pairs in the same form.
			GetAllNodeMappings().ForEach(nm => sb.Append("{0} => {1}{2}".FormatMe(GetNodeText(nm.Item1), GetNodeText(nm.Item2), Environment.NewLine)));
			sb.Append(Environment.NewLine);
			GetAllEdgeMappings().ForEach(em => sb.Append("{0} => {1}{2}".FormatMe(GetEdgeText(em.Item1), GetEdgeText(em.Item2), Environment.NewLine)));
			return sb.ToString();
		}

		private string GetNodeText(NT node) {
			return node.DebuggerDisplay;
		}

		private string GetEdgeText(ET edge) {
			return edge.DebuggerDisplay;
		}
	}
}
