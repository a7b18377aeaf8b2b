using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using QUADATO.Harness.Common.Extensions;

namespace QUADATO.Harness.MathLib.Graph.Converters.DOT
{
	public class DotGraph
	{
		private readonly Dictionary<string, DotNode> _nodes;
		private readonly HashSet<DotEdge> _edges;
		private readonly string _name;

		public DotGraph(string name = "UnknownGraph") {
			_nodes = new Dictionary<string, DotNode>();
			_edges = new HashSet<DotEdge>();
			_name = name;
			IsOriented = true;
		}

		private static DotColorConverter _converter;
		public static DotColorConverter ColorConverter
		{
			// Created on first use and shared by every DotGraph.
			get { return _converter ?? (_converter = new DotColorConverter()); }
		}

		public bool IsOriented { get; set; }
		
		/// <summary>
		/// Adds a DotNode to the graph.
		/// </summary>
		/// <param name="n"></param>
		/// <returns></returns>
		public DotNode AddNode(DotNode n) {
			// A node already stored under the same key is kept, so callers must use the returned
			// instance.
			if (!_nodes.ContainsKey(n.Key)) _nodes.Add(n.Key, n);
			return _nodes[n.Key];
		}
		
		/// <summary>
		/// Adds a DotNode edge to the graph.
		/// </summary>
		/// <param name="e"></param>
		public void AddEdge(DotEdge e) {
			_edges.Add(e);
		}

		public IEnumerable<DotNode> Nodes { get { return _nodes.Values; } }

		/// <summary>
		/// Checks if the Graph contains a DotEdge
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public bool ContainsEdge(DotEdge e) {
			return _edges.Contains(e);
		}

		/// <summary>
		/// Clears the DotGraph.
		/// </summary>
		public void Clear() {
			_nodes.Clear();
			_edges.Clear();
		}

		public string ToDotString() {
			StringBuilder stb = new StringBuilder();
			stb.AppendLine("{0} {1} {{".FormatMe(IsOriented ? "digraph" : "graph", _name));
			stb.AppendLine("\toverlap =\"false\";");
			stb.AppendLine(DotNode.DefaultFormat());
			foreach (DotNode n in _nodes.Values) {
				stb.AppendLine(n.ToDotString());
			}
			stb.AppendLine(DotEdge.DefaultFormat());
			foreach (DotEdge e in _edges) {
				stb.AppendLine(e.ToDotString());
			}
			stb.AppendLine("}");
			return stb.ToString();
		}

		public static String ToHTMLColor(Color c) {
			// Two lowercase hex digits per channel with alpha ignored and no leading "#": R=255,
			// G=8, B=0 gives "ff0800".
			return string.Format("{0:x2}{1:x2}{2:x2}", c.R, c.G, c.B);
		}
	}
}
