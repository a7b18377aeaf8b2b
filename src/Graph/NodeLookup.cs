using QUADATO.Harness.Common.Interfaces;
using System.Collections.Generic;


namespace QUADATO.Harness.MathLib.Graph
{
    /// <summary>
    /// Custom graph node collection
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="NT"></typeparam>
    public class NodeLookup<T, NT> : Dictionary<string, NT> where T : class, IIDentifiable where NT : GraphNode<T>
    {
        /// <summary>
        /// CTOR
        /// </summary>
        public NodeLookup() {}
        public NodeLookup(int count) : base(count) { }
    }
}
