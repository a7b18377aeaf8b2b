/*
 * Represents one DOT node as a quoted, escaped name drawn as a fixed-size box, with an optional
 * fill color and a display size.
 */
using System;
using System.Drawing;
using System.Globalization;
using QUADATO.Harness.Common.Extensions;

namespace QUADATO.Harness.MathLib.Graph.Converters.DOT
{
	public class DotNode : IEquatable<DotNode>
	{
		public string Name;
		public string Key;
		public Color Color = Color.Empty;

		public DotNode(string name) {
			// Backslashes are doubled before quotes are escaped, so the backslash added for a
			// quote is not doubled again: ab"c becomes "ab\"c".
			Name = "\"" + name.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
			Key = Name.ToUpper();
			DisplayWidth = 3.3f;
			DisplayHeight = .4f;
		}

		public float DisplayHeight { get; set; }
		public float DisplayWidth { get; set; }

		public string ToDotString() {
            return "\t{0} [shape=box{1}, fixedsize = true, height ={2:0.##},width={3:0.##}];".FormatMe(
                Name, 
                !Color.IsEmpty ? ", fillcolor =\"#" + DotGraph.ToHTMLColor(Color) + "\"" : "", 
                DisplayHeight.ToString(CultureInfo.InvariantCulture), 
                DisplayWidth.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Compares names case-insensitively, the same way Key is formed.
		/// </summary>
		public bool Equals(DotNode other)
		{
			return Name.ToUpper() == other.Name.ToUpper();
		}
		
		public static String DefaultFormat() {
			return "\tnode [style=filled,fillcolor=\"#f0f5fc\"]";
		}
	}
}
