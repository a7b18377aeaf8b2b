/*
 * Builds a DotGraph from a graph. The result is marked oriented if the first edge is oriented.
 * Each node becomes a DotNode labelled with its object's text, or with its ID and name when it has
 * no object. Each edge becomes a DotEdge between the DotNodes found through its endpoint IDs.
 * Colors are copied from entities that carry one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Converters.DOT
{
	internal class DotConverter<T, NT, ET> where T : class, IIDentifiable
		where NT : GraphNode<T>
		where ET : GraphEdge<T, NT>
	{
		private readonly Graph<T, NT, ET> _graph;

		public DotConverter(Graph<T, NT, ET> graph) {
			_graph = graph;
		}

		/// <summary>
		/// Converts c-harness-graph to dot-graph.
		/// </summary>
		/// <returns></returns>
		public DotGraph Convert() {
			DotGraph g = new DotGraph(_graph.GetTypeName()) {
				IsOriented = IsOrientedEdge(_graph.GetAllEdges().FirstOrDefault())
			};

			// AddNode returns the node already stored under the same upper-cased key, so nodes
			// whose labels differ only in case share one DotNode. The dictionary is keyed by graph
			// node ID.
			Dictionary<string, DotNode> nodes = _graph.GetNodes().Select(n => Tuple.Create(n.ID, g.AddNode(GetDotNode(n)))).ToDictionary();
			_graph.GetAllEdges().Select(e => GetDotEdge(e, nodes)).WhereNotNull().ForEach(e => g.AddEdge(e));
			return g;
		}

		private DotNode GetDotNode(NT node) {
			DotNode n = new DotNode(node.Object != null ? node.Object.ToString() : "{0} {1}".FormatMe(node.ID, node.Name)) { DisplayWidth = 5.1f };
			IGraphEntityWithColor gnc = node as IGraphEntityWithColor;
			if (gnc != null) {
				if (!gnc.Color.IsEmpty) n.Color = gnc.Color;
			}
			return n;
		}

		private DotEdge GetDotEdge(ET edge, Dictionary<string, DotNode> nodes) {
			DotNode nf;
			DotNode nt;
			// An edge whose endpoint ID is missing from the dictionary yields null, and
			// WhereNotNull drops it.
			if (!nodes.TryGetValue(edge.From.ID, out nf) ||
				!nodes.TryGetValue(edge.To.ID, out nt)) return null;
			DotEdge e = new DotEdge(nf, nt, edge.Description, IsOrientedEdge(edge));
			IGraphEntityWithColor egc = edge as IGraphEntityWithColor;
			if (egc != null) e.Color = egc.Color;
			return e;
		}
		
		private static bool IsOrientedEdge(ET edge) {
			return (edge is GraphOrientedEdge<T, NT>);
		}
	}
}
