using System.Collections.Generic;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Graph {

	/// <summary>
	/// Abstract class for graph edge
	/// </summary>
	/// <typeparam name="T">Type of data in the nodes</typeparam>
	/// <typeparam name="NT">Type of nodes. Has to be inherited from <see cref="GraphNode{T}"/></typeparam>
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
	public abstract class GraphEdge<T, NT> : System.IEquatable<GraphEdge<T, NT>>, ICustomSerializable, IDebuggerDisplayable
		where T : class, IIDentifiable
		where NT : GraphNode<T> {
		private NT _n1;
		private NT _n2;
		private double? _cost;

		[Serialized("n1")]
		protected string __n1;
		[Serialized("n2")]
		protected string __n2;
		[Serialized("cost")]
		protected double __c;
		[Serialized("id")]
		protected string _guid;

		/// <summary>
		/// Returns the opposite node even if this edge is one-way.
		/// </summary>
		public abstract NT GetOpositeDirected(NT n);

		/// <summary>
		/// Returns true if other object is the same as this instace
		/// </summary>
		public abstract bool Equals(GraphEdge<T, NT> other);

		/// <summary>
		/// Inits edges object
		/// </summary>
		public GraphEdge(NT from, NT to, double? cost = null) {
			_n1 = from;
			_n2 = to;
			_cost = cost;
			_guid = GuidUtils.GenerateGUID();
		}

		/// <summary>
		/// Parameterless constructor for derived types
		/// </summary>
		protected GraphEdge() {
		}
		#region ICustomSerializable

		public void BeforeSerialize() {
			__n1 = _n1.ID;
			__n2 = _n2.ID;
			__c = _cost ?? double.NaN;
		}

		public void AfterSerialize() {
			CleanSerData();
		}

		public void BeforeDeserialize() {
			
		}

		public void AfterDeserialize() {
			_cost = double.IsNaN(__c) ? null : (double?)__c;
		}

		public bool ShouldSerialize(string fieldName) {
			return true;
		}
		#endregion

		private void CleanSerData() {
			__n1 = null;
			__n2 = null;
			__c = double.NaN;
		}

		internal void FindNodes(NodeLookup<T, NT> nlook) {
			nlook.TryGetValue(__n1, out _n1);
			nlook.TryGetValue(__n2, out _n2);
			
			CleanSerData();
		}

		/// <summary>
		/// Returns nodes defined in the edge
		/// </summary>
		public IEnumerable<NT> GetNodes() {
			yield return From;
			yield return To;
		}

		public virtual string DebuggerDisplay
			=> "GraphEdge {0} -> {1}".FormatMe(From.DebuggerDisplay, To.DebuggerDisplay);

		/// <summary>
		/// Returns the other node
		/// </summary>
		/// <param name="n">The source node</param>
		/// <returns>The opposite node</returns>
		public NT GetOposite(NT n) {
			if (n == null) {
				return null;
			}
			if (_n1 != null && _n1.ID == n.ID) {
				return _n2;
			}
			if (_n2 != null && _n2.ID == n.ID) {
				return _n1;
			}
			return null;
		}
		/// <summary>
		/// Guid uniquely identifying this instance
		/// </summary>
		public string GUID => _guid;
		/// <summary>
		/// The "from" node
		/// </summary>
		public NT From { get { return _n1; } }
		/// <summary>
		/// The "to" node
		/// </summary>
		public NT To { get { return _n2; } }
		/// <summary>
		/// Edge cost
		/// </summary>
		public double? Cost { get { return _cost; } protected set { _cost = value; } }

		/// <summary>
		/// Edge cost as text, empty if no cost is set.
		/// </summary>
		public virtual string Description => _cost.HasValue ? _cost.Value.ToString() : string.Empty;
	}
}
