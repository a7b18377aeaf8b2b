/*
 * Drives a graph traversal whose visiting order comes from the open list a subclass assigns to
 * _openQueue before Traverse is called. Each node taken from the list is visited once: its edges
 * are reported to listeners, and far ends not yet explored are queued. Cancelable before-events
 * let listeners skip a node or an edge, and after-events report finished edges and nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common.DataStructures;
using QUADATO.Harness.Common.Events;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Algorithms
{
    public abstract class TraversalSearchBase<ET, NT, T> where ET : GraphEdge<T, NT> where NT : GraphNode<T> where T : class, IIDentifiable
    {
        private readonly Graph<T, NT, ET> _graph;
        /// <summary>
        /// Kept across Traverse calls, so a later traversal skips nodes explored earlier.
        /// </summary>
        private readonly HashSet<NT> _exploredNodes;
        protected IOpenList<NT> _openQueue;

        public event CancelableEventHandler<Tuple<NT, ET>> BeforeEdgeProcessed;
        public event EventHandlerT<Tuple<NT, ET>> AfterEdgeProcessed;


        public event CancelableEventHandler<NT> BeforeNodeVisited;
        public event EventHandlerT<NT> AfterNodeVisited;

        protected TraversalSearchBase(Graph<T, NT, ET> graph)
        {
            _graph = graph;
            _exploredNodes = new HashSet<NT>();
        }

        protected Graph<T, NT, ET> Graph
        {
            get { return _graph; }
        }

        protected IOpenList<NT> OpenQueue
        {
            get { return _openQueue; }
        }

        public HashSet<NT> ExploredNodes
        {
            get { return _exploredNodes; }
        }

        public void Traverse(NT startNode)
        {
            _openQueue.Put(startNode);

            NT node;
            // A null from Take ends the traversal, so the open list signals being empty this way.
            while ((node = _openQueue.Take()) != null)
            {
                // A node can be queued more than once, and repeats are dropped here; a canceled
                // node is not marked explored and may be visited if it is queued again.
                if (_exploredNodes.Contains(node) || OnBeforeNodeVisited(node))
                    continue;

                // Marked before its edges are handled, so edges leading back to itself do not
                // queue it again.
                _exploredNodes.Add(node);
                var edges = GetEdges(node);
                foreach(var edge in edges)
                {
                    // A canceled edge is neither followed nor reported to AfterEdgeProcessed.
                    if (OnBeforeEdgeProcessed(node, edge))
                        continue;

                    ProcessEdge(node, edge);
                    OnAfterEdgeProcessed(node, edge);
                }

                OnAfterNodeVisited(node);
            }
        }

        private void ProcessEdge(NT node, ET edge)
        {
            var other = edge.GetOpositeDirected(node);
            if(ReferenceEquals(other, null))
                return;

            if(!_exploredNodes.Contains(other))
                _openQueue.Put(other);
        }

        protected IEnumerable<ET> GetEdges(NT node)
        {
            return _graph.GetEdgesFrom(node);
        }

        private bool OnBeforeEdgeProcessed(NT node, ET edge)
        {
            return BeforeEdgeProcessed.Fire(this, new CancelableEventArgs<Tuple<NT, ET>>(Tuple.Create(node, edge)));
        }

        private void OnAfterEdgeProcessed(NT node, ET edge)
        {
            AfterEdgeProcessed.Fire(this, new EventArgs<Tuple<NT, ET>>(Tuple.Create(node, edge)));
        }
        private bool OnBeforeNodeVisited(NT node)
        {
            return BeforeNodeVisited.Fire(this, new CancelableEventArgs<NT>(node));
        }

        private void OnAfterNodeVisited(NT node)
        {
            AfterNodeVisited.Fire(this, new EventArgs<NT>(node));
        }
    }
}
