/*
 * Searches for an isomorphism between two graphs by backtracking. The nodes of each graph are
 * first grouped by edge count, and if the groups differ in keys or sizes no mapping is tried. For
 * each node of A, an unmapped B node with the same edge count is paired with it, then each of its
 * edges is paired with a fitting B edge, recursing into the far node. Every attempt works on a
 * clone that is adopted only if the node pair validates, and a dead end sets the mapping to null.
 * A successful result is cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Graph.Comparers
{
	public class MappingCreator<T, NT, ET> where T : class, IIDentifiable
		where NT : GraphNode<T>
		where ET : GraphEdge<T, NT>
	{
		protected Graph<T, NT, ET> GraphA { get { return _graphA; } }
		protected Graph<T, NT, ET> GraphB { get { return _graphB; } }

		private readonly Graph<T, NT, ET> _graphA, _graphB;
		private readonly Dictionary<int, List<NT>> _nodesByEdgeCountA;
		private readonly Dictionary<int, List<NT>> _nodesByEdgeCountB;
		private GraphMapping<T, NT, ET> _mapping;
		private readonly MappingValidator<T, NT, ET> _validator;

		public MappingCreator(Graph<T, NT, ET> graphA, Graph<T, NT, ET> graphB) {
			_graphA = graphA;
			_graphB = graphB;
			// The key is the number of edges at a node: nodes with 2, 2 and 3 edges give {2: [n1,
			// n2], 3: [n3]}.
			_nodesByEdgeCountA = graphA.GetNodes().ToLookup(n => graphA.GetAllEdges(n).Count()).ToDictionary();
			_nodesByEdgeCountB = graphB.GetNodes().ToLookup(n => graphB.GetAllEdges(n).Count()).ToDictionary();
			_validator = new MappingValidator<T, NT, ET>(graphA, graphB);
		}

		protected Dictionary<int, List<NT>> NodesByEdgeCountA {
			get { return _nodesByEdgeCountA; }
		}

		protected Dictionary<int, List<NT>> NodesByEdgeCountB {
			get { return _nodesByEdgeCountB; }
		}

		/// <summary>
		/// Tries to create a mapping between the two input graphs.
		/// </summary>
		/// <returns></returns>
		public GraphMapping<T, NT, ET> CreateMap() {
			if (_mapping != null) return _mapping;
			// A and B need the same edge counts, each held by the same number of nodes, or no
			// mapping can exist.
			if (_nodesByEdgeCountA.Count != _nodesByEdgeCountB.Count) return null;

			foreach (KeyValuePair<int, List<NT>> kvp in _nodesByEdgeCountA) {
				List<NT> nsB;
				if (!_nodesByEdgeCountB.TryGetValue(kvp.Key, out nsB)) return null;
				if (kvp.Value.Count != nsB.Count) return null;
			}

			// number of isomorphisms
			_mapping = new GraphMapping<T, NT, ET>();
			// Product of the factorials of the group sizes: groups of 2 and 3 nodes give 2!·3! =
			// 12 edge-count-respecting node assignments.
			BigInteger combinations = 1;
			_nodesByEdgeCountA.Select(kvp => MathUtils.Fac((uint) kvp.Value.Count)).ForEach(i => combinations = BigInteger.Multiply(combinations, i));
			// every node of A, so that each connected part is mapped
			return _graphA.GetNodes().All(nodeA => CreateMapIncrement(ref _mapping, nodeA)) ? _mapping : null;
		}

		/// <summary>
		/// A node already mapped through an earlier edge succeeds at once. Otherwise each candidate
		/// is tried in turn, and if none works the caller's mapping becomes null through the ref.
		/// </summary>
		private bool CreateMapIncrement(ref GraphMapping<T, NT, ET> mapping, NT nodeA) {
			if (mapping.ContainsMapping(nodeA)) return true;
			foreach (NT nodeB in GetMappableNodes(mapping, nodeA).ToArray()) {
				if (TryNodeMapping(ref mapping, nodeA, nodeB)) return true;
			}
			// dead end
			mapping = null;
			return false;
		}

		/// <summary>
		/// Edge pairing stops at the first failure, which can leave clone null. IsNodeMappingValid
		/// rejects a null clone, so the caller's mapping is only replaced on success.
		/// </summary>
		private bool TryNodeMapping(ref GraphMapping<T, NT, ET> mapping, NT nodeA, NT nodeB) {
			GraphMapping<T, NT, ET> clone = mapping.Clone();
			clone.AddMapping(nodeA, nodeB);
			// try to find a set of mappings for all related edges
			foreach (ET edgeA in GetUnmappedEdges(clone, nodeA).ToArray())
				if (!CreateMapIncrement(ref clone, nodeA, edgeA)) break;

			if (IsNodeMappingValid(clone, nodeA, nodeB)) {
				mapping = clone;
				return true;
			}
			return false;
		}

		private bool CreateMapIncrement(ref GraphMapping<T, NT, ET> mapping, NT nodeA, ET edgeA) {
			if (mapping.ContainsMapping(edgeA)) return true;
			NT oposA = edgeA.GetOposite(nodeA);
			// B edges already in the mapping are excluded, so two A edges never share one B edge.
			foreach (ET edgeB in GetMappableEdges(mapping, edgeA, nodeA).ToArray().WhereNot(mapping.ContainsMapping)) {
				GraphMapping<T, NT, ET> clone = mapping.Clone();
				clone.AddMapping(edgeA, edgeB);
				// The far A node is tried against the far end of edgeB as seen from the B partner
				// of nodeA.
				if (TryNodeMapping(ref clone, oposA, edgeB.GetOposite(mapping[nodeA]))) {
					mapping = clone;
					return true;
				}
			}
			// dead end
			mapping = null;
			return false;
		}

		private bool IsNodeMappingValid(GraphMapping<T, NT, ET> mapping, NT nodeA, NT nodeB) {
			if (mapping == null) return false;
			return _validator.IsNodeMappingValid(mapping, Tuple.Create(nodeA, nodeB));
		}

		protected virtual IEnumerable<ET> GetUnmappedEdges(GraphMapping<T, NT, ET> cloned, NT nodeA) {
			return _graphA.GetAllEdges(nodeA).WhereNot(cloned.ContainsMapping);
		}

		protected virtual IEnumerable<NT> GetMappableNodes(GraphMapping<T, NT, ET> mapping, NT node) {
			return _nodesByEdgeCountB[_graphA.GetAllEdges(node).Count()].WhereNot(mapping.ContainsMapping);
		}

		protected virtual IEnumerable<ET> GetMappableEdges(GraphMapping<T, NT, ET> mapping, ET edgeA, NT nodeA) {
			NT oposA = edgeA.GetOposite(nodeA);
			// While the far node is unmapped, any edge at nodeA's partner may fit; once it is
			// mapped, only edges joining the two partners qualify.
			return !mapping.ContainsMapping(oposA) ? _graphB.GetAllEdges(mapping[nodeA]) : _graphB.GetCommonEdges(mapping[nodeA], mapping[oposA]);
		}
	}
}
