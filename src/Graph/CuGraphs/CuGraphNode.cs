/*
 * Provides a colored node whose Clone has the subclass's CreateInstance rebuild it from the same
 * wrapped object and name. It then copies ID and color across.
 */
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;
using System;
using System.Drawing;


namespace QUADATO.Harness.MathLib.Graph.CuGraphs
{
    /// <summary>
    /// Cu graph node
    /// </summary>
    public abstract class CuGraphNode : GraphNode<IIDentifiable>, ICloneable, IGraphEntityWithColor
    {
        protected abstract CuGraphNode CreateInstance(IIDentifiable nodeObject, string name);

        public Color Color { get; set; }

        public CuGraphNode(IIDentifiable nodeObject, string name) : base(name, nodeObject)
        {
            Color = Color.Empty;
        }

        /// <summary>
        /// Clone node
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            var newObj = CreateInstance(_obj, _name);
            // The base constructor takes the ID from the object or a new GUID, so the original ID
            // is restored here; otherwise Equals, which compares Name and ID, would fail.
            newObj.ID = _id;
            newObj.Color = Color;
            return newObj;
        }

        /// <summary>
        /// DebuggerDisplay
        /// </summary>
        public override string DebuggerDisplay => "{0} '{1}'".FormatMe(GetType().Name, Object);
    }
}
