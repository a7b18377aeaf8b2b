/*
 * Xunit facts for the graph library: small subclasses give the abstract graph types concrete nodes
 * and edges, and Build turns a compact edge string into a directed or undirected graph. The shared
 * Items dictionary supplies one Item per letter, so nodes can be found by that letter as ID. Each
 * fact builds fresh graphs and checks querying, components, Dijkstra, distance matrices, A*,
 * traversal events, cycle search, isomorphic mapping, DOT export and CuGraph cloning against
 * results worked out by hand.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using QUADATO.Harness.Common.Interfaces;
using QUADATO.Harness.MathLib.Graph;
using QUADATO.Harness.MathLib.Graph.Algorithms;
using QUADATO.Harness.MathLib.Graph.Converters.DOT;
using QUADATO.Harness.MathLib.Graph.CuGraphs;
using Xunit;

namespace QUADATO.Harness.MathLib.Tests
{
    // The smallest caller subclasses that the abstract graph types ask for.
    public class Item : IIDentifiable
    {
        public Item(string id) { ID = id; }
        public string ID { get; }
        public override string ToString() => ID;
    }

    public class Node : GraphNode<Item>
    {
        public Node(string name, Item item) : base(name, item) { }
    }

    public class DiGraph : OrientedGraph<Item>
    {
        /// <summary>
        /// NewInstance must return the same concrete type; the graph operations below that produce
        /// new graphs, such as subtrees and components, rely on it.
        /// </summary>
        protected override Graph<Item, GraphNode<Item>, GraphOrientedEdge<Item, GraphNode<Item>>> NewInstance() => new DiGraph();
        public override GraphNode<Item> CreateNode(Item data, string name = null) => new Node(name, data);
    }

    public class UnGraph : NonOrientedGraph<Item, GraphNode<Item>, GraphNonOrientedEdge<Item, GraphNode<Item>>>
    {
        protected override Graph<Item, GraphNode<Item>, GraphNonOrientedEdge<Item, GraphNode<Item>>> NewInstance() => new UnGraph();
        public override GraphNode<Item> CreateNode(Item data, string name = null) => new Node(name, data);
        public override GraphNonOrientedEdge<Item, GraphNode<Item>> CreateEdge(GraphNode<Item> n1, GraphNode<Item> n2, double? cost)
            => new GraphNonOrientedEdge<Item, GraphNode<Item>>(n1, n2, cost);
    }

    public class GraphTests
    {
        /// <summary>
        /// One Item per letter, shared by every fact, so the same key always yields the same object
        /// in any graph.
        /// </summary>
        private static readonly Dictionary<string, Item> Items = "abcdefghijklmnopqrxyz".ToDictionary(c => c.ToString(), c => new Item(c.ToString()));

        /// <summary>
        /// Edges written as "a-b:1 b-c" (cost after the colon, none when left out).
        /// </summary>
        private static G Build<G, NT, ET>(G graph, string edges) where G : Graph<Item, NT, ET> where NT : GraphNode<Item> where ET : GraphEdge<Item, NT>
        {
            foreach (var edge in edges.Split(' '))
            {
                // "a-b:1" splits into ["a","b","1"] and "b-c" into ["a","b"]-style pairs, which
                // get a null cost; a letter missing from Items throws KeyNotFoundException.
                var parts = edge.Split('-', ':');
                graph.AddEdge(Items[parts[0]], Items[parts[1]], parts.Length > 2 ? double.Parse(parts[2]) : (double?)null);
            }
            return graph;
        }

        private static DiGraph Di(string edges) => Build<DiGraph, GraphNode<Item>, GraphOrientedEdge<Item, GraphNode<Item>>>(new DiGraph(), edges);
        private static UnGraph Un(string edges) => Build<UnGraph, GraphNode<Item>, GraphNonOrientedEdge<Item, GraphNode<Item>>>(new UnGraph(), edges);

        /// <summary>
        /// IDs are joined in enumeration order, so callers sort first wherever the library's order
        /// is not fixed.
        /// </summary>
        private static string Ids<NT>(IEnumerable<NT> nodes) where NT : GraphNode<Item> => string.Concat(nodes.Select(n => n.ID));

        [Fact]
        public void BuildAndQueryGraphs()
        {
            var g = Di("a-b:1 b-c:2 c-a:3");
            var a = g.GetNodeByID("a");
            var b = g.GetNodeByID("b");
            Assert.Equal(3, g.GetNodes().Count());
            // Adding a-b again returns the existing first edge rather than a second one.
            Assert.Same(g.GetAllEdges().First(), g.AddEdge(Items["a"], Items["b"], 7));
            Assert.Equal("b", Ids(g.GetEdgesFrom(a).Select(e => e.To)));
            Assert.Equal("c", Ids(g.GetEdgesTo(a).Select(e => e.From)));
            var ab = g.GetAllEdgesBetween(a, b).Single();
            Assert.Same(ab, g.GetEdgeByGuid(ab.GUID));

            // Removing b also removes its edges, so a is left with no outgoing edge.
            g.RemoveNode(b);
            Assert.Null(g.GetNodeByID("b"));
            Assert.Empty(g.GetEdgesFrom(a));

            var u = Un("a-b b-c");
            // Seen from b, the two undirected edges lead to a and c.
            Assert.Equal("ac", Ids(u.GetEdgesFrom(u.GetNodeByID("b")).Select(e => e.GetOposite(u.GetNodeByID("b"))).OrderBy(n => n.ID)));
        }

        [Fact]
        public void ConnectedComponentsAndForest()
        {
            var g = Un("a-b b-c x-y");
            // a-b-c and x-y are separate, and neither contains a cycle, so the graph is a forest.
            Assert.Equal(new[] { "abc", "xy" }, g.GetConnectedComponents().Select(c => Ids(c.GetNodes().OrderBy(n => n.ID))).OrderBy(s => s));
            Assert.True(g.IsForest());

            // The extra c-a closes the triangle a-b-c, which ends the forest.
            g.AddEdge(Items["c"], Items["a"], null);
            Assert.False(g.IsForest(true));
        }

        [Fact]
        public void DijkstraFindsTheShortestRouteAndDividesSubtrees()
        {
            var g = Un("a-b:1 b-c:1 a-c:5 c-d");
            var a = g.GetNodeByID("a");
            // Each entry pairs a node's predecessor with its distance: c is reached through b at
            // cost 1+1=2, cheaper than the direct 5.
            var dj = g.Dijkstra(a);
            var c = g.GetNodeByID("c");
            Assert.Equal(2, dj[c].Second);
            Assert.Equal("b", dj[c].First.ID);
            // an edge with no cost adds nothing
            Assert.Equal(2, dj[g.GetNodeByID("d")].Second);

            // In the tree, a's only child is b, since c hangs under b.
            var tree = UnGraph.DijkstraOutputToTree(dj);
            Assert.Equal("b", Ids(tree[a].Select(p => p.First)));

            // Cutting at b leaves the parts {a} and {c,d}.
            var subtrees = g.DivideToSubtrees<UnGraph>(g.GetNodeByID("b"));
            Assert.Equal(new[] { "a", "cd" }, subtrees.Values.Select(s => Ids(s.GetNodes().OrderBy(n => n.ID))).OrderBy(s => s));
        }

        [Fact]
        public void DistanceMatrixShortestAndLongestPaths()
        {
            // direct edges d-e and a-c are only the first candidates
            var g = Di("a-b:2 b-c:3 a-d:1 d-c:1 c-e:2 d-e:8");
            // From a to e: a-d-c-e costs 1+1+2=4, against 2+3+2=7 through b and 1+8=9 through d-e;
            // the path lists the nodes after the start, "dce". From d, d-c-e costs 3 against the
            // direct 8.
            var matrix = g.ToDistanceMatrix(DiGraph.DistanceMatrix.EvaluatorShortest);
            var shortest = matrix.GetPath(g.GetNodeByID("a"), g.GetNodeByID("e"));
            Assert.Equal(4, shortest.First);
            Assert.Equal("dce", Ids(shortest.Second));
            Assert.Equal(3, matrix.GetPath(g.GetNodeByID("d"), g.GetNodeByID("e")).First);

            g = Di("a-b:2 b-c:2 a-c:3");
            // The longest evaluator prefers a-b-c at 2+2=4 over the direct edge at 3.
            var longest = g.ToDistanceMatrix(DiGraph.DistanceMatrix.EvaluatorLongest).GetPath(g.GetNodeByID("a"), g.GetNodeByID("c"));
            Assert.Equal(4, longest.First);
            Assert.Equal("bc", Ids(longest.Second));

            // a-c is remembered from the first call and read as a route, not as an edge
            g = Di("c-d:1 a-b:1 b-c:1");
            matrix = g.ToDistanceMatrix(DiGraph.DistanceMatrix.EvaluatorShortest);
            matrix.GetPath(g.GetNodeByID("a"), g.GetNodeByID("c"));
            // Correct answer: a-b-c-d, so the nodes after a are "bcd".
            Assert.Equal("bcd", Ids(matrix.GetPath(g.GetNodeByID("a"), g.GetNodeByID("d")).Second));
        }

        [Fact]
        public void DistanceMatrixEndsOnACycleWithNoPath()
        {
            var g = Di("a-b:1 b-a:1 x-y:1");
            // a and b loop back to each other and y cannot be reached from a; the search must
            // still end, with an infinite distance.
            var path = g.ToDistanceMatrix(DiGraph.DistanceMatrix.EvaluatorShortest).GetPath(g.GetNodeByID("a"), g.GetNodeByID("y"));
            Assert.True(double.IsPositiveInfinity(path.First));
        }

        [Fact]
        public void AStarFindsTheCheapestPathAndHonoursTheEdgePredicate()
        {
            var g = Un("a-b:1 b-c:1 a-c:5");
            GraphNode<Item> a = g.GetNodeByID("a"), c = g.GetNodeByID("c");
            // A zero heuristic makes A* behave like Dijkstra: a-b-c at 2 beats a-c at 5, and each
            // edge is reported From→To along the path.
            var path = g.AStarAlgorithm(a, c, (n, goal) => 0);
            Assert.Equal(new[] { "a-b", "b-c" }, path.Select(e => e.From.ID + "-" + e.To.ID));

            var direct = AStar<GraphNonOrientedEdge<Item, GraphNode<Item>>, GraphNode<Item>, Item>.Solve(g, a, c, (n, goal) => 0,
                data => data.DesiredEdge.Cost != 1 || data.PrevEdge == null);
            Assert.Equal("a-c", direct.Single().From.ID + "-" + direct.Single().To.ID);
        }

        [Fact]
        public void BreadthAndDepthFirstTraversalWithCancel()
        {
            var g = Di("a-b a-c b-d c-e");
            var bfs = new BreadthFirstSearch<GraphOrientedEdge<Item, GraphNode<Item>>, GraphNode<Item>, Item>(g);
            var order = new List<string>();
            bfs.AfterNodeVisited += (s, e) => order.Add(e.Object.ID);
            // Cancelling before c is visited also keeps its child e from being reached, leaving a,
            // b, d in visit order.
            bfs.BeforeNodeVisited += (s, e) => e.Cancel = e.Object.ID == "c";
            bfs.Traverse(g.GetNodeByID("a"));
            Assert.Equal("abd", string.Concat(order));

            var u = Un("a-b a-c b-c");
            var dfs = new DepthFirstSearch<GraphNonOrientedEdge<Item, GraphNode<Item>>, GraphNode<Item>, Item>(u);
            var visits = 0;
            dfs.AfterNodeVisited += (s, e) => visits++;
            // On the triangle each node is visited once, even though the edge b-c offers a second
            // way back.
            dfs.Traverse(u.GetNodeByID("a"));
            Assert.Equal(3, visits);
        }

        [Fact]
        public void CyclesOfOrientedAndNonOrientedGraphs()
        {
            var triangle = Di("a-b b-c c-a");
            // The directed triangle yields one cycle whose edges start at a, b and c.
            Assert.Equal("abc", Ids(triangle.FindCycles().Single().Select(e => e.From).OrderBy(n => n.ID)));

            // A two-node loop is one cycle of two edges, each ending where the other starts.
            var twoWay = Di("a-b b-a").FindCycles().Single().ToArray();
            Assert.Equal(twoWay[0].To, twoWay[1].From);
            Assert.Equal(twoWay[1].To, twoWay[0].From);

            // The pendant edge c-d is not part of the single undirected cycle, which keeps its 3
            // triangle edges.
            Assert.Equal(3, Un("a-b b-c c-a c-d").FindCycles().Single().Count());

            var tree = Un("a-b a-c c-d");
            Assert.Empty(new CyclesUndirected<GraphNonOrientedEdge<Item, GraphNode<Item>>, GraphNode<Item>, Item>(tree).FindCycles());
            var cycles = new CyclesUndirected<GraphNonOrientedEdge<Item, GraphNode<Item>>, GraphNode<Item>, Item>(Un("a-b b-c c-a c-d")).FindCycles();
            Assert.Equal("abc", Ids(cycles.Single().SelectMany(e => e.GetNodes()).Distinct().OrderBy(n => n.ID)));
        }

        [Fact]
        public void MapsIsomorphicGraphs()
        {
            // a's first candidate, z, is the wrong leaf
            var ga = Un("a-b b-c b-d d-e");
            var gb = Un("z-y y-f f-g f-x");
            var map = ga.MapTo(gb);
            Assert.True(map.IsValid(ga, gb));
            Assert.Equal("fyz", string.Concat("bde".Select(id => map[ga.GetNodeByID(id.ToString())].ID)));

            // A path-shaped tree has no mapping onto a triangle, and two empty graphs map with no
            // node pairs.
            Assert.Null(ga.MapTo(Un("x-y y-z z-x")));
            Assert.Empty(new UnGraph().MapTo(new UnGraph()).GetAllNodeMappings());

            // graphs in several parts
            ga = Un("a-b b-c c-a d-e");
            map = ga.MapTo(Un("x-y y-z z-x f-g"));
            Assert.Equal(5, map.GetAllNodeMappings().Count());
            Assert.Equal(4, map.GetAllEdgeMappings().Count());
            // Both graphs have 9 nodes, 9 edges and only degree 2, but a triangle plus a hexagon
            // is not three triangles, so there is no mapping.
            Assert.Null(Un("a-b b-c c-a d-e e-f f-g g-h h-i i-d").MapTo(Un("j-k k-l l-j m-n n-o o-m p-q q-r r-p")));
        }

        [Fact]
        public void ExportsDot()
        {
            // The header uses the class name, and the edge cost 2 is written as the label.
            var dot = Di("a-b:2").ToDotGraph().ToDotString();
            Assert.StartsWith("digraph DiGraph {", dot);
            Assert.Contains("\t\"a\" -> \"b\" [label=\"2\"]", dot);

            var node = new DotNode("n") { Color = Color.FromArgb(240, 248, 255) };
            var edge = new DotEdge(node, node, Color.FromArgb(240, 248, 255), "x", false);
            // The same color is written as hex #f0f8ff for a node fill but as the name aliceblue
            // on an edge, and passing false gives the undirected "--" connector.
            Assert.Contains("fillcolor =\"#f0f8ff\"", node.ToDotString());
            Assert.Equal("\t\"n\" -- \"n\" [label=\"x\", color=\"aliceblue\"]", edge.ToDotString());
        }

        private class Cu : CuGraphNode
        {
            public Cu(IIDentifiable o, string name) : base(o, name) { }
            /// <summary>
            /// Clone needs these factories to create copies of the caller's own subclass.
            /// </summary>
            protected override CuGraphNode CreateInstance(IIDentifiable nodeObject, string name) => new Cu(nodeObject, name);
        }

        private class CuEdge : CuGraphEdge<Cu>
        {
            public CuEdge(Cu from, Cu to, double? cost = null) : base(from, to, cost) { }
            protected override CuGraphEdge<Cu> CreateInstance(Cu from, Cu to) => new CuEdge(from, to);
        }

        [Fact]
        public void CuGraphNodesAndEdgesClone()
        {
            var edge = new CuEdge(new Cu(Items["a"], "A") { Color = Color.Blue }, new Cu(Items["b"], "B"), 3) { Color = Color.Red };
            // The clone gets new node objects that still compare equal, and keeps cost 3 and both
            // colors, even though CuEdge.CreateInstance passes no cost.
            var clone = (CuEdge)edge.Clone();
            Assert.Equal("a-b", clone.NodesIDs);
            Assert.NotSame(edge.From, clone.From);
            Assert.Equal(edge.From, clone.From);
            Assert.Equal(3, clone.Cost);
            Assert.Equal(Color.Red, clone.Color);
            Assert.Equal(Color.Blue, clone.From.Color);
        }
    }
}
