using System;
using System.Diagnostics;

using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Utils;


namespace QUADATO.Harness.MathLib.Graph
{
    /// <summary>
    /// Grahp node base class
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DebuggerDisplay("{DebuggerDisplay}")]
    public abstract class GraphNode<T> : IEquatable<GraphNode<T>>, IIDentifiable, IDebuggerDisplayable where T : class, IIDentifiable
    {

        [Serialized("obj")]
        protected T _obj;
        [Serialized("name")]
        protected string _name;
        [Serialized("id")]
        protected string _id;

        /// <summary>
        /// Empty constructor for serialization
        /// </summary>
        protected GraphNode() {}

        /// <summary>
        /// CTOR with node object
        /// </summary>
        /// <param name="o"></param>
        protected GraphNode(T o) : this(null, o) { }

        /// <summary>
        /// CTOR with node object and name
        /// </summary>
        protected GraphNode(string name, T o, string id = null)
        {
            _obj = o;
            _name = name;
            _id = id ?? (o != null ? o.ID : GuidUtils.GenerateGUID());
        }

        public string Name => _name ?? _id;

        /// <summary>
        /// Get object itself
        /// </summary>
        public T Object => _obj;

        /// <summary>
        /// Get node ID
        /// </summary>
        public string ID { get => _id; set => _id = value; }

        /// <summary>
        /// Debugger Display
        /// </summary>
        public virtual string DebuggerDisplay => "GraphNode [{0}] {1}".FormatMe(ID, Object);

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(GraphNode<T> other)
        {
            if (other == null)
                return false;
            return other.Name.Equals(Name) && other.ID.Equals(ID);
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != GetType())
                return false;

            return Equals((GraphNode<T>) obj);
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            unchecked
            {
                return ((Name != null ? Name.GetHashCode() : 0) * 397) ^ (_id != null ? _id.GetHashCode() : 0);
            }
        }
    }
}
