/*
 * Models an undirected edge, which can be walked from either endpoint. GetOpositeDirected
 * therefore just defers to GetOposite, and equality ignores endpoint order.
 */
using QUADATO.Harness.Common.Interfaces;


namespace QUADATO.Harness.MathLib.Graph
{
    public class GraphNonOrientedEdge<T, NT> : GraphEdge<T, NT> where T : class, IIDentifiable where NT : GraphNode<T>
    {
        protected GraphNonOrientedEdge() { }
        public GraphNonOrientedEdge(NT from, NT to) : base(from, to, null) { }
        public GraphNonOrientedEdge(NT from, NT to, double? cost) : base(from, to, cost) { }

        /// <summary>
        /// Get oposite node
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public override NT GetOpositeDirected(NT n)
        {
            return GetOposite(n);
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(GraphEdge<T, NT> other)
        {
            // Endpoints are matched with node Equals (name and ID), straight or swapped, so A-B
            // equals B-A. Cost is not compared.
            return other != null && other.From != null && other.To != null
                                 && ((other.From.Equals(From) && other.To.Equals(To))
                                     || (other.From.Equals(To) && other.To.Equals(From)));
        }
    }
}
