/*
 * Lists elementary circuits as node sequences, using blocked flags and per-node waiting lists.
 * Each graph node serves once as the circuit start, and earlier start nodes are kept blocked, so a
 * circuit is reported only from the first of its nodes in GetNodes order. Circuit walks forward
 * from the start and records the stack whenever a neighbor is the start. Unblock releases nodes
 * waiting on a node once a circuit through it is found. Results are cached after the first call.
 */
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;

namespace QUADATO.Harness.MathLib.Graph.Algorithms
{
    /// <summary>
    /// Implementation of Johnson's algorithm for finding all elementary circuits in a graph
    /// </summary>
    /// <typeparam name="ET">edge type</typeparam>
    public class Johnson<ET, NT, T> where ET : GraphEdge<T, NT> where NT : GraphNode<T> where T : class, IIDentifiable
    {
        readonly Graph<T, NT, ET> _graph;
        private Dictionary<NT, bool> _blocked;
        private Dictionary<NT, List<NT>> _blockedNodes;
        private List<Stack<NT>> _circuits;

        public Johnson(Graph<T, NT, ET> graph)
        {
            _graph = graph;
        }

        public IEnumerable<IEnumerable<NT>> FindCycles()
        {
            if (_circuits != null)
                return _circuits;

            _circuits = new List<Stack<NT>>();
            Init(_graph);

            var startedFrom = new List<NT>();
            foreach (var node in _graph.GetNodes())
            {
                Init(_graph);
                startedFrom.ForEach(n => _blocked[n] = true);
                Circuit(node, node, new Stack<NT>());
                startedFrom.Add(node);
            }

            return _circuits;
        }

        private void Unblock(NT u)
        {
            _blocked[u] = false;
            // Iterates a copy because the list is emptied while looping; unblocking cascades to
            // every blocked node that was waiting on u.
            foreach (var w in _blockedNodes[u].ToArray())
            {
                _blockedNodes[u].Remove(w);
                if(_blocked[w])
                    Unblock(w);
            }
        }

        private bool Circuit(NT s, NT v, Stack<NT> stack)
        {
            var f = false;
            stack.Push(v);
            _blocked[v] = true;

            foreach(var w in GetNeighbors(v))
            {
                if (ReferenceEquals(w, s))
                {
                    stack.Push(w);
                    // new Stack(stack) pushes items in top-first order, reversing them, so
                    // enumerating the copy yields the circuit in travel order, starting and ending
                    // at s.
                    _circuits.Add(new Stack<NT>(stack));
                    stack.Pop();
                    f = true;
                }
                else if(!_blocked[w] && Circuit(s, w, stack))
                {
                    f = true;
                }
            }

            if (f)
            {
                Unblock(v);
            }
            else
            {
                // With no circuit found, v stays blocked and is put on each neighbor's waiting
                // list, so unblocking any of them frees v.
                foreach (var w in GetNeighbors(v))
                {
                    if(!_blockedNodes[w].Contains(v))
                        _blockedNodes[w].Add(v);
                }
            }

            stack.Pop();
            return f;
        }

        private void Init(Graph<T, NT, ET> graph)
        {
            if (graph == null)
                return;

            // The maps are rebuilt only when the node sequence is an ICollection; otherwise the
            // previous maps stay in place.
            var nodes = graph.GetNodes() as ICollection<NT>;
            if (nodes == null)
                return;

            _blocked = new Dictionary<NT, bool>(nodes.Count);
            _blockedNodes = new Dictionary<NT, List<NT>>(nodes.Count);

            nodes.ForEach(n =>
            {
                _blocked[n] = false;
                _blockedNodes[n] = new List<NT>();
            });
        }

        private IEnumerable<NT> GetNeighbors(NT v)
        {
            return _graph.GetEdgesFrom(v).Select(e => e.GetOposite(v));
        }
    }
}
