/*
 * Defines a colored undirected edge between CuGraphNode endpoints that can deep-copy itself. Clone
 * clones each endpoint, has the subclass's CreateInstance build an edge of the right type around
 * the copies, then carries over cost and color.
 */
using System;
using System.Drawing;

using QUADATO.Harness.Common.Interfaces;


namespace QUADATO.Harness.MathLib.Graph.CuGraphs
{
    public abstract class CuGraphEdge<T> : GraphNonOrientedEdge<IIDentifiable, T>, ICloneable, IGraphEntityWithColor where T: CuGraphNode
    {
        protected abstract CuGraphEdge<T> CreateInstance(T from, T to);

        public CuGraphEdge(){}
        public CuGraphEdge(T n1, T n2) : base(n1, n2)
        {}
        public CuGraphEdge(T n1, T n2, double? cost) : base(n1, n2, cost)
        {}

        public virtual object Clone()
        {
            T from = default(T);
            T to = default(T);
            if (From != null)
                from = From.Clone() as T;
            if (To != null)
                to = To.Clone() as T;
            // Null endpoints stay null, so an edge without endpoints clones to one without
            // endpoints.
            var clone = CreateInstance(from, to);
            clone.Cost = Cost;
            clone.Color = Color;
            return clone;
        }

        public Color Color { get; set; }

        public string NodesIDs
        {
            // Needs both endpoints set; nodes with IDs "a" and "b" give "a-b".
            get { return From.ID + "-" + To.ID; }
        }
    }
}
