using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Graph.Comparers;
using QUADATO.Harness.MathLib.Graph.Algorithms;
using QUADATO.Harness.Common.DataStructures;

namespace QUADATO.Harness.MathLib.Graph
{
    /// <summary>
    /// Abstract graph object implementing all basic logic and operations
    /// </summary>
    /// <typeparam name="T">Data type the nodes are containing for the graph</typeparam>
    /// <typeparam name="NT">Node type</typeparam>
    /// <typeparam name="ET">Edge type</typeparam>
    public abstract class Graph<T, NT, ET> : ICustomSerializable, IWithRemovedFields
        where T : class, IIDentifiable
        where NT : GraphNode<T>
        where ET : GraphEdge<T, NT> {

        [Serialized("edges")]
        protected List<ET> _edgesInternalForSerializationOnly = new List<ET>();
        [Serialized("nlook")]
        protected List<NT> _nodesInternalForSerializationOnly = new List<NT>();

        [NonSerialized]
        protected HashSet<ET> _edges = new HashSet<ET>();
        [NonSerialized]
        protected HashSet<NT> _nodes = new HashSet<NT>();
        
        [NonSerialized]
        private List<Graph<T, NT, ET>> _connectedComponents = null;
        [NonSerialized]
        protected Dictionary<NT, HashSet<ET>> _nDict = new Dictionary<NT, HashSet<ET>>(new GraphComparer<T, NT>());

        [NonSerialized]
        private NodeLookup<T, NT> _nlook = new NodeLookup<T, NT>();

        private readonly RemovedFieldHandler _removedFieldHandler = new RemovedFieldHandler();
        /// <summary>
        /// Returns new instance of derived graph object
        /// </summary>
        /// <returns></returns>
        protected abstract Graph<T, NT, ET> NewInstance();
        /// <summary>
        /// Creates new node of derived object.
        /// </summary>
        /// <param name="data">Node data</param>
        /// <param name="name">Optional. Node name</param>
        /// <returns></returns>
        public abstract NT CreateNode(T data, string name = null);
        /// <summary>
        /// Creates new edge of derived object.
        /// </summary>
        /// <param name="n1">From node</param>
        /// <param name="n2">To node</param>
        /// <param name="cost">Optional. Edge cost</param>
        /// <returns></returns>
        public abstract ET CreateEdge(NT n1, NT n2, double? cost);
        /// <summary>
        /// Returns edges directed from the given node
        /// </summary>
        /// <param name="n">Directed node</param>
        public abstract IEnumerable<ET> GetEdgesFrom(NT n);
        /// <summary>
        /// Returns edges directed to the given node
        /// </summary>
        /// <param name="n">Target node</param>
        public abstract IEnumerable<ET> GetEdgesTo(NT n);
        /// <summary>
        /// Detects cycles in the graph.
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<IEnumerable<ET>> FindCycles();

        /// <summary>
        /// Adds new nodes and connects them with a edge
        /// </summary>
        /// <param name="obj1">From node data</param>
        /// <param name="obj2">To node data</param>
        /// <param name="cost">Edge cost</param>
        /// <returns></returns>
        public virtual ET AddEdge(T obj1, T obj2, double? cost) {
            var n1 = GetNodeByID(obj1.ID);
            if (n1 == null)
                n1 = CreateNode(obj1);
            var n2 = GetNodeByID(obj2.ID);
            if (n2 == null)
                n2 = CreateNode(obj2);

            var e = GetEdgesFrom(n1).FirstOrDefault((se) => (se.To == n2));
            if (e == null) {
                e = CreateEdge(n1, n2, cost);
                AddEdge(e);
            }
            return e;
        }
        /// <summary>
        /// Splits graph into separate parts by its connectivity. If no connections are made, returns the whole graph.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Graph<T, NT, ET>> GetConnectedComponents(bool forceUpdate = false) {
            if (_connectedComponents == null | forceUpdate) {
                _connectedComponents = new List<Graph<T, NT, ET>>();
                var visitedNodes = new HashSet<NT>();
                foreach (var n in GetNodes().EmptyIfNull()) {
                    if (!visitedNodes.Contains(n)) {
                        var currCC = NewInstance();
                        DetectConnectedComponent(n, ref currCC);
                        visitedNodes.AddRange(currCC.GetNodes());
                        _connectedComponents.Add(currCC);
                    }
                }
            }
            return _connectedComponents;
        }

        private void DetectConnectedComponent(NT node, ref Graph<T, NT, ET> connectedComponent) {
            if (node == null || connectedComponent == null)
                return;
            connectedComponent.AddNode(node);

            foreach (var edge in GetAllEdges(node)) {
                if (!connectedComponent.HasEdge(edge)) {
                    connectedComponent.AddEdge(edge);
                    DetectConnectedComponent(edge.GetOposite(node), ref connectedComponent);
                }
            }
        }

        private IEnumerable<NT> GetNeighbouringNodes(NT node) {
            if (node != null && _nDict != null) {
                return _nDict.TryGet(node).EmptyIfNull().WhereNotNull().Select((edge) => edge.GetOposite(node)).WhereNotNull();
            }
            return Enumerable.Empty<NT>();
        }
        /// <summary>
        /// Adds a node to the graph
        /// </summary>
        /// <param name="n">Node to insert</param>
        public void AddNode(NT n) {
            AddToNodes(n);
        }
        /// <summary>
        /// Removes a nodes from graph with all its edges
        /// </summary>
        /// <param name="node">Node to be removed</param>
        public void RemoveNode(NT node) {
            foreach (var edge in GetAllEdges(node).ToList()) {
                RemoveEdge(edge, false);
            }
            if (_nDict.ContainsKey(node))
                _nDict.Remove(node);
            if (_nlook.ContainsKey(node.ID))
                _nlook.Remove(node.ID);
        }

        public NT GetNodeByID(string id) {
            NT ret = null;
            if (id != null) {
                _nlook.TryGetValue(id, out ret);
            }
            return ret;
        }

        private void AddToNodes(NT node) {
            if (!_nlook.ContainsKey(node.ID)) {
                _nlook.Add(node.ID, node);
            }
        }
        private void RemoveFromNodes(NT node) {
            RemoveFromNodes(node.ID);
        }
        private void RemoveFromNodes(string nodeID) {
            if (_nlook.ContainsKey(nodeID)) {
                _nlook.Remove(nodeID);
            }
        }

        /// <summary>
        /// Returns all nodes of the graph
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NT> GetNodes() {
            return _nlook.Values;
        }

        public bool HasNode(NT node) {
            if (node == null)
                return false;
            return node.Equals(GetNodeByID(node.ID));
        }

        /// <summary>
        /// Adds a edge to the graph
        /// </summary>
        /// <param name="edge">Edge to insert</param>
        public void AddEdge(ET edge) {
            if (!_edges.Contains(edge)) {
                _edges.Add(edge);
            }
            AddToNodes(edge.From);
            AddToNodes(edge.To);

            AddEdgeToNode(edge, edge.From);
            AddEdgeToNode(edge, edge.To);
        }
        /// <summary>
        /// Removes edge from the graph, optionally with all nodes that are not connected to the rest of the graph
        /// </summary>
        /// <param name="edge">Edge the be removed</param>
        /// <param name="removeAloneNodes">If true, removes nodes that become not connected to the rest of the graph</param>
        public void RemoveEdge(ET edge, bool removeAloneNodes = false) {
            NT n1 = edge.From; NT n2 = edge.To;
            RemoveEdgeFromNode(edge, n1);
            RemoveEdgeFromNode(edge, n2);
            _edges.Remove(edge);
            if (!removeAloneNodes)
                return;
            if (!GetAllEdges(n1).Any())
                RemoveNode(n1);
            if (!GetAllEdges(n2).Any())
                RemoveNode(n2);
        }

        /// <summary>
        /// Returns all edges of graph
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ET> GetAllEdges() {
            return _edges;
        }
        /// <summary>
        /// Returns edges attached to the given node
        /// </summary>
        /// <param name="n">Node for which the edges are returned</param>
        /// <returns></returns>
        public IEnumerable<ET> GetAllEdges(NT n) {
            if (_nDict.ContainsKey(n))
                return _nDict[n];
            return new ET[] { };
        }

        public IEnumerable<ET> GetAllEdgesBetween(NT n1, NT n2) {
            var n1ID = n1.ID;
            var n2ID = n2.ID;
            return GetAllEdges(n1).Where((edge) => edge.From.ID == n1ID && edge.To.ID == n2ID || edge.From.ID == n2ID && edge.To.ID == n1ID);
        }
        public IEnumerable<ET> GetCommonEdges(NT n1, NT n2) {
            return GetAllEdges(n1).Intersect(GetAllEdges(n2));
        }

        public ET GetEdgeByGuid(string guid) {
            return _edges.FirstOrDefault(e => e.GUID == guid);
        }
        public bool HasEdge(ET e) {
            return _edges.Contains(e);
        }

        private void AddEdgeToNode(ET e, NT n) {
            if (!_nDict.ContainsKey(n))
                _nDict.Add(n, new HashSet<ET>());
            if (!_nDict[n].Contains(e))
                _nDict[n].Add(e);
        }
        private void RemoveEdgeFromNode(ET e, NT n) {
            if (_nDict.ContainsKey(n) && DoesNDictContainEdge(e, n)) {
                RemoveFromNDict(e, n);
            }
        }

        /// <summary>
        /// Removes all entries from graph
        /// </summary>
        public void Clear() {
            _edges.Clear();
            _nDict.Clear();
            _nlook.Clear();
        }

        /// <summary>
        /// Divides graph into subtrees based on pivot node from which all other nodes are determined
        /// </summary>
        /// <typeparam name="GT">Type of output</typeparam>
        /// <param name="pivot">Target node to which the divide is done</param>
        /// <returns></returns>
        public Dictionary<NT, GT> DivideToSubtrees<GT>(NT pivot) where GT : Graph<T, NT, ET> {
            return DivideToSubtrees((GT)this, pivot);
        }

        /// <summary>
        /// Returns dictionary of dijkstra search in the graph
        /// </summary>
        /// <param name="startNode">Start node of the calculation</param>
        /// <returns></returns>
        public Dictionary<NT, Pair<NT, double>> Dijkstra(NT startNode) {
            return Dijkstra(this, startNode);
        }
        /// <summary>
        /// Returns a distance matrix evaluated by given evaluator.
        /// </summary>
        /// <param name="evaluator">Method by which the best or worst results are determined.</param>
        /// <returns></returns>
        public DistanceMatrix ToDistanceMatrix(Func<double?, double?, bool> evaluator) {
            DistanceMatrix matrix = new DistanceMatrix(evaluator);
            matrix.LoadGraph(this);
            return matrix;
        }
        /// <summary>
        /// Evaluates best path in the graph from a starting node to an ending node, 
        /// while employing a heuristic algorithm to find the best solution.
        /// </summary>
        /// <param name="start">The node from which to start.</param>
        /// <param name="goal">The node from which to finish.</param>
        /// <param name="heuristic">Real world distance between nodes.</param>
        /// <returns></returns>
        public List<ET> AStarAlgorithm(NT start, NT goal, Func<NT, NT, double> heuristic) {
            return AStar<ET, NT, T>.Solve(this, start, goal, heuristic);
        }
        /// <summary>
        /// Evaluates best path in the graph from a starting node to an ending node, 
        /// while employing a heuristic algorithm to find the best solution.
        /// </summary>
        /// <param name="start">The node from which to start.</param>
        /// <param name="goal">The node from which to finish.</param>
        /// <param name="heuristic">The method, by the which the graph will be traversed.</param>
        /// <param name="edgeSelector">Predicate for check if an edge between two nodes can be used.</param>
        /// <returns></returns>
        protected List<ET> AStarAlgorithm(NT start, NT goal, Func<NT, NT, double> heuristic, Predicate<AStar<ET, NT, T>.CanUseEdgeData> edgeSelector)
        {
            return AStar<ET, NT, T>.Solve(this, start, goal, heuristic, edgeSelector);
        }
        /// <summary>
        /// Check that given edge is attached to the given node
        /// </summary>
        /// <param name="edge"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        protected virtual bool DoesNDictContainEdge(ET edge, NT node) {
            return _nDict[node].Contains(edge);
        }
        /// <summary>
        /// Removes the edge from given node
        /// </summary>
        /// <param name="edge"></param>
        /// <param name="node"></param>
        protected virtual void RemoveFromNDict(ET edge, NT node) {
            _nDict[node].Remove(edge);
        }

        /// <summary>
        /// Maps input graph into output graph by searching for isomorphism between them
        /// </summary>
        /// <param name="otherGraph">Target graph to be mapped on</param>
        /// <returns>Object containing all mapping information</returns>
        public GraphMapping<T, NT, ET> MapTo(Graph<T, NT, ET> otherGraph) {
            MappingCreator<T, NT, ET> creator = new MappingCreator<T, NT, ET>(this, otherGraph);
            return creator.CreateMap();
        }

        /// <summary>
        /// Divides graph into subtrees based on pivot node from which all other nodes are determined
        /// </summary>
        /// <typeparam name="GT">Type of output</typeparam>
        /// <param name="graph">Input graph</param>
        /// <param name="pivot">Target node to which the divide is done</param>
        /// <returns></returns>
        public static Dictionary<NT, GT> DivideToSubtrees<GT>(GT graph, NT pivot) where GT : Graph<T, NT, ET> {
            var ret = new Dictionary<NT, GT>(new GraphComparer<T, NT>());

            var map = graph.Dijkstra(pivot);
            var dict = DijkstraOutputToTree(map);
            map.Clear();

            foreach (var edge in graph.GetEdgesFrom(pivot)) {
                var n = edge.GetOposite(pivot);
                if (!ret.ContainsKey(n)) {
                    ret.Add(n, FillGraphFromTree((GT)graph.NewInstance(), dict, n));
                }
            }

            return ret;
        }

        public static GT FillGraphFromTree<GT>(GT graph, Dictionary<NT, List<Pair<NT, double>>> tree, NT startNode) where GT : Graph<T, NT, ET> {
            if (tree.ContainsKey(startNode))
                BranchToEdge(graph, tree, startNode);
            else
                graph.AddNode(startNode);
            return graph;
        }
        private static void BranchToEdge(Graph<T, NT, ET> graph, Dictionary<NT, List<Pair<NT, double>>> dict, NT n) {
            if (graph == null || !dict.ContainsKey(n))
                return;

            foreach (Pair<NT, double> p in dict[n]) {
                var edge = graph.CreateEdge(n, p.First, p.Second);
                graph.AddEdge(edge);
                BranchToEdge(graph, dict, p.First);
            }
        }

        public static Dictionary<NT, Pair<NT, double>> Dijkstra(Graph<T, NT, ET> graph, NT startNode) {
            Dictionary<NT, Pair<NT, double>> ret = new Dictionary<NT, Pair<NT, double>>(new GraphComparer<T, NT>());
            ret.Add(startNode, new Pair<NT, double>(null, 0));
            List<NT> visitedNodes = new List<NT>() { startNode };

            for (int i = 0; i < visitedNodes.Count; i++) {
                var currNode = visitedNodes[i];
                foreach (var edge in graph.GetEdgesFrom(currNode)) {
                    var neighbour = edge.GetOposite(currNode);
                    double newLen = ret[currNode].Second + (edge.Cost ?? 0);
                    if (!visitedNodes.Contains(neighbour) || ret[neighbour].Second > newLen) {

                        if (ret.ContainsKey(neighbour)) {
                            if (ret[neighbour].Second > newLen) {
                                ret[neighbour].First = currNode;
                                ret[neighbour].Second = newLen;
                            }
                        }
                        else {
                            ret.Add(neighbour, new Pair<NT, double>(currNode, newLen));
                        }

                        visitedNodes.Add(neighbour);
                    }
                }
            }

            return ret;
        }
        public static Dictionary<NT, List<Pair<NT, double>>> DijkstraOutputToTree(Dictionary<NT, Pair<NT, double>> dj) {
            Dictionary<NT, List<Pair<NT, double>>> ret = new Dictionary<NT, List<Pair<NT, double>>>(new GraphComparer<T, NT>());
            foreach (var x in dj) {
                if (x.Value.First != null) {
                    if (!ret.ContainsKey(x.Value.First))
                        ret.Add(x.Value.First, new List<Pair<NT, double>>());
                    ret[x.Value.First].Add(new Pair<NT, double>(x.Key, x.Value.Second));
                }
            }

            return ret;
        }

        /// <summary>
        /// Calculates distance or time between all possible paths.
        /// </summary>
        public class DistanceMatrix : Dictionary<NT, Dictionary<NT, Pair<double, IEnumerable<NT>>>> {

            public DistanceMatrix(Func<double?, double?, bool> evaluator) {
                _eval = evaluator;
            }

            public void LoadGraph(Graph<T, NT, ET> graph) {
                InitEmpty(graph.GetNodes());
                SetEdges(graph.GetAllEdges());
            }

            public void InitEmpty(IEnumerable<NT> nodes) {
                Clear();
                _searched.Clear();
                foreach (var n1 in nodes) {
                    Add(n1, new Dictionary<NT, Pair<double, IEnumerable<NT>>>());
                    foreach (var n2 in nodes) {
                        this[n1].Add(n2, new Pair<double, IEnumerable<NT>>(double.NaN, null));
                    }
                    var item = this[n1][n1];
                    item.First = 0;
                    item.Second = new NT[0];
                }
            }
            public void SetEdges(IEnumerable<ET> edges) {
                foreach (var edge in edges) {
                    var item = this[edge.From][edge.To];
                    if (_eval(edge.Cost, item.First)) {
                        item.First = edge.Cost.Value;
                        item.Second = new NT[] { edge.To };
                    }
                }
            }
            private Func<double?, double?, bool> _eval;
            private readonly HashSet<Tuple<NT, NT>> _searched = new HashSet<Tuple<NT, NT>>();

            public static bool EvaluatorLongest(double? a, double? b) {
                if (IsLenValid(a)) {
                    if (IsLenValid(b))
                        return a > b && a != null && b != null;
                    return true;
                }
                return false;
            }
            public static bool EvaluatorShortest(double? a, double? b) {
                if (IsLenValid(a)) {
                    if (IsLenValid(b))
                        return a < b && a != null && b != null;
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Recursively evaluate path from start to end node
            /// </summary>
            /// <param name="start">Start node</param>
            /// <param name="end">End node</param>
            /// <param name="depth">Current recursion depth</param>
            /// <returns>Configured path object</returns>
            public Pair<double, IEnumerable<NT>> GetPath(NT start, NT end, int depth = 0) {
                Pair<double, IEnumerable<NT>> path = this[start][end];
                if (start != end && _searched.Add(Tuple.Create(start, end))) {
                    // a direct edge is only a first candidate: routes through other nodes are weighed against it
                    if (path.First.IsNaN()) {
                        path = new Pair<double, IEnumerable<NT>>(double.PositiveInfinity, null);
                        this[start][end] = path;
                    }

                    var toExplore = GetReachableNodes(start).ToList();
                    foreach (var other in toExplore) {
                        var p = GetPath(other.Second, end, depth + 1);
                        if (_eval(p.First + other.First, path.First)) {
                            path.First = p.First + other.First;
                            path.Second = this[start][other.Second].Second.Concat(p.Second).ToArray();
                        }
                    }
                }
                return path;
            }

            /// <summary>
            /// Returns all reachable nodes from the given one.
            /// </summary>
            /// <param name="n">The starting node</param>
            /// <returns>List of <strong>non-<c>NaN</c></strong> distances and nodes</returns>
            private IEnumerable<Pair<double, NT>> GetReachableNodes(NT n) {
                return this[n].Where(kvp => IsLenValid(kvp.Value.First)).Select(kvp => new Pair<double, NT>(kvp.Value.First, kvp.Key));
            }

            /// <summary>
            /// Checks whether not NaN, because NaN means double is invalid
            /// </summary>
            /// <param name="len">Double to check for NaN</param>
            /// <returns>If <paramref name="len"/> is valid</returns>
            private static bool IsLenValid(double? len) {
                return (len != null) && !double.IsInfinity(len.Value) && !double.IsNaN(len.Value) && len > 0;
            }

        }

        #region Serialization
        public void BeforeSerialize() {
            _nodes = _nlook.Values.ToHashSet();
            _nodesInternalForSerializationOnly = _nodes.ToList();
            _edgesInternalForSerializationOnly = _edges.ToList();
        }

        public void AfterSerialize() {
            _edgesInternalForSerializationOnly.Clear();
            _nodesInternalForSerializationOnly.Clear();
        }

        public void BeforeDeserialize() {
            
        }

        public void AfterDeserialize() {
            _edges = _edgesInternalForSerializationOnly.ToHashSet();
            _nodes = _nodesInternalForSerializationOnly.ToHashSet();
            
            _edgesInternalForSerializationOnly.Clear();
            _nodesInternalForSerializationOnly.Clear();

            _nlook = new NodeLookup<T, NT>();

            _nodes.ForEach( n =>  _nlook.Add(n.ID, n));
            _nodes.Clear();

            _edges.ForEach(e => e.FindNodes(_nlook));
            _edges.ForEach(e => AddToNDict(e));
        }

        private void AddToNDict(ET e, NT n = null) {
            if (n == null) {
                AddToNDict(e, e.From);
                AddToNDict(e, e.To);
            }
            else {
                if (!_nDict.ContainsKey(n))
                    _nDict.Add(n, new ET[] { e }.ToHashSet());
                else
                    _nDict[n].Add(e);
            }
        }

        #endregion

        #region IWithRemovedFields

		public bool ShouldSerialize(string fieldName) => true;
		public IVersionDeserializer RemovedFieldHandler => _removedFieldHandler;
		#endregion
    }

    /// <summary>
    /// Equality comparers for graph nodes and edges.
    /// </summary>
    internal class GraphComparer<T, NT> : IEqualityComparer<GraphEdge<T, NT>>, IEqualityComparer<NT> 
        where T : class, IIDentifiable 
        where NT : GraphNode<T> { 

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns><see langword="true" /> if the specified objects are equal; otherwise, <see langword="false" />.</returns>

        public bool Equals(GraphEdge<T, NT> x, GraphEdge<T, NT> y) {
            return x.Equals(y);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> for which a hash code is to be returned.</param>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        /// <exception cref="T:System.ArgumentNullException">The type of <paramref name="obj" /> is a reference type and <paramref name="obj" /> is null.</exception>

        public int GetHashCode(GraphEdge<T, NT> obj) {
            return obj.From.GetHashCode() ^ obj.To.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>
        ///   <see langword="true" /> if the specified objects are equal; otherwise, <see langword="false" />.
        /// </returns>

        public bool Equals(NT x, NT y) {
            return x.Equals(y);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> for which a hash code is to be returned.</param>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The type of <paramref name="obj" /> is a reference type and <paramref name="obj" /> is null.</exception>

        public int GetHashCode(NT obj) {
            return obj.Name.GetHashCode() + obj.ID.GetHashCode();
        }

    }
}
