using System;
using System.Drawing;
using System.Text;
using QUADATO.Harness.Common.Extensions;

namespace QUADATO.Harness.MathLib.Graph.Converters.DOT
{
	public class DotEdge : IEquatable<DotEdge>
	{
		public DotNode NodeFrom;
		public DotNode NodeTo;
		public string Description;
		public Color Color;

		public DotEdge(DotNode from, DotNode to, string desc = null, bool oriented = true) {
			NodeFrom = from;
			NodeTo = to;
			Description = desc ?? string.Empty;
			IsOriented = oriented;
			Color = Color.Empty;
		}
		public DotEdge(DotNode from, DotNode to, Color color, string desc = null, bool oriented = true) {
			NodeFrom = from;
			NodeTo = to;
			Description = desc ?? string.Empty;
			IsOriented = oriented;
			Color = color;
		}

		public bool IsOriented { get; private set; }

		private bool IsColorSet {
			get { return !Color.IsEmpty; }
		}

		public string ToDotString() {
			StringBuilder stb = new StringBuilder();

			// Node names are already quoted and escaped by DotNode; the description is inserted
			// unchanged.
			stb.Append("\t{0} {1} {2} [label=\"{3}\"".FormatMe(NodeFrom.Name, IsOriented ? "->" : "--", NodeTo.Name, Description));
			if (IsColorSet) {
				string col = DotGraph.ColorConverter.GetColorString(Color);
				stb.Append(", color=\"" + col + "\"]");
			}
			else
			{
				stb.Append("]");
			}
			
			return stb.ToString();
		}

		public bool Equals(DotEdge other)
		{
			// DotNode does not overload ==, so the endpoints match only when they are the same
			// instances.
			return NodeFrom == other.NodeFrom && NodeTo == other.NodeTo && Description == other.Description && IsOriented == other.IsOriented;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((DotEdge)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Fields are mixed by multiplying by 397 and XOR-ing, inside unchecked so that
				// overflow wraps instead of throwing.
				var hashCode = (NodeFrom != null ? NodeFrom.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (NodeTo != null ? NodeTo.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (Description != null ? Description.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ IsOriented.GetHashCode();
				return hashCode;
			}
		}

		public static bool operator == (DotEdge left, DotEdge right)
		{
			// The static object.Equals handles null operands before calling the override.
			return Equals(left, right);
		}

		public static bool operator !=(DotEdge left, DotEdge right)
		{
			return !Equals(left, right);
		}

		public static String DefaultFormat() {
			return "\tedge [dirtype=forward,arrowhead=normal,color=\"#0870fd\",fontcolor=\"#0870fd\"];";
		}
	}
}
