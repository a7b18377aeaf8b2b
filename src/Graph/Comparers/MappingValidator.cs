/*
 * Checks a GraphMapping against two graphs. A node pair is valid when the images of the A node's
 * edges equal the B node's edges as ContentEquals compares them, and each of those edge pairs is
 * valid. An edge pair is valid when its endpoints correspond, in either direction for non-oriented
 * edges.
 */
using System;
using System.Linq;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Comparers
{
	internal class MappingValidator<T, NT, ET> where T : class, IIDentifiable
		where NT : GraphNode<T>
		where ET : GraphEdge<T, NT>
	{
		private readonly Graph<T, NT, ET> _graphA, _graphB;

		public MappingValidator(Graph<T, NT, ET> graphA, Graph<T, NT, ET> graphB) {
			_graphA = graphA;
			_graphB = graphB;
		}

		public bool IsMappingValid(GraphMapping<T, NT, ET> mapping) {
			return mapping.GetAllEdgeMappings().All(e => IsEdgeMappingValid(mapping, e)) &&
				   mapping.GetAllNodeMappings().All(n => IsNodeMappingValid(mapping, n));
		}

		public bool IsNodeMappingValid(GraphMapping<T, NT, ET> map, Tuple<NT, NT> nodes) {
			NT na = nodes.Item1, nb = nodes.Item2;
			ET[] ea = _graphA.GetAllEdges(na).ToArray();
			return ea.Select(e => map[e]).ContentEquals(_graphB.GetAllEdges(nb)) &&
				   ea.All(e => IsEdgeMappingValid(map, Tuple.Create(e, map[e])));
		}

		public bool IsEdgeMappingValid(INodeMap<T, NT> map, Tuple<ET, ET> edges) {
			ET ea = edges.Item1, eb = edges.Item2;
			// map[eb.From] resolves a B endpoint back to its A partner through the two-way
			// indexer.
			return (ea.From == map[eb.From] && ea.To == map[eb.To]) || (ea is GraphNonOrientedEdge<T, NT> && ea.From == map[eb.To] && ea.To == map[eb.From]);
		}
	}
}
