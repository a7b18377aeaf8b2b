/*
 * Supplies open lists for graph traversal. The queue-backed list hands items out
 * first-in-first-out, and the breadth-first search installs it as its open list. The stack-backed
 * list hands items out last-in-first-out.
 */
using System.Collections.Generic;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Algorithms
{
	public class BreadthFirstSearch<ET, NT, T> : TraversalSearchBase<ET, NT, T>
		where ET : GraphEdge<T, NT>
		where NT : GraphNode<T> 
		where T : class, IIDentifiable
	{
		public BreadthFirstSearch(Graph<T, NT, ET> graph) : base(graph) {
			_openQueue = new OpenListBFS<NT>();
		}
	}

	public class OpenListBFS<T> : Queue<T>, IOpenList<T>
	{
		public void Put(T item) {
			Enqueue(item);
		}

		public T Take() {
			// An empty list returns the default value, null for reference types, instead of
			// throwing.
			if (Count <= 0) return default(T);
			return Dequeue();
		}
	}
	public class OpenListDFS<T> : Stack<T>, IOpenList<T>
	{
		public void Put(T item) {
			Push(item);
		}

		public T Take() {
			if (Count <= 0) return default(T);
			return Pop();
		}
	}
}
