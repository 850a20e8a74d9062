/*
 * Turns waypoint data into a graph of nodes joined by polyline connections, and answers movement
 * queries on that graph for battle units. Build parses JSON into nodes and connections with
 * duplicate pairs removed, puts them on a new GameObject and calls Init. Init sorts node indices
 * by type into nodeDic and rebuilds each node's two-way adjacency list with path lengths. Queries
 * pick random nodes or positions, snap world points onto the nearest connection, and build routes:
 * a node-to-node search, then MakeRoute joins exact start and end points onto the result. Edit
 * passes every point to an IEditor for moving and clears isReady, so the next node search re-runs
 * Init first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BriteVel;
using LitJson;
using Random = UnityEngine.Random;

namespace Battle
{
    public class Field : MonoCachedGeneric<Field>
    {
        /// <summary>
        /// Filled from the metadata boundaries in Build and replaced by IEditor.EditBounds in Edit;
        /// the class only exposes it through BoundsMax.
        /// </summary>
        [SerializeField]
        private Vector3 boundsMax;

        public Vector3 BoundsMax
        {
            get { return boundsMax; }
        }

        /// <summary>
        /// False until Init has run; Edit sets it back to false so BuildRoute(int, int) rebuilds
        /// the adjacency lists and lengths from the edited points.
        /// </summary>
        private bool isReady = false;

        /// <summary>
        /// A node's position in this array is its id, used by connections, nodeDic and route
        /// searches.
        /// </summary>
        [SerializeField]
        private Node[] nodes = new Node[0];
        /// <summary>
        /// Filled by Init: InOut nodes are listed under both In and Out, so the InOut key itself
        /// always maps to an empty array.
        /// </summary>
        private Dictionary<NodeType, int[]> nodeDic = new Dictionary<NodeType, int[]>();

        /// <summary>
        /// Each entry is one undirected edge between indexA and indexB, with its intermediate
        /// points ordered from A toward B.
        /// </summary>
        [SerializeField]
        private Connection[] connections = new Connection[0];

        public int NodeCount
        {
            get { return nodes.Length; }
        }

        public static Field Build(string json)
        {
            var metadata = JsonMapper.ToObject<FieldMetadata>(json);
            var waypoints = metadata.wayPoints;
            var doubleCheckSet = new HashSet<string>(); //이중 연결 방지용
            var connectionList = new List<Connection>();

            var nodes = new Node[waypoints.Length];
            for(int i = 0; i < nodes.Length; i++)
            {
                var wp = waypoints[i];
                // Castle waypoints become House, inOut waypoints become InOut, and every other
                // handler type stays Normal, so Build never creates plain In or Out nodes.
                var nt = NodeType.Normal;

                switch(wp.handleType)
                {
                    case FieldMetadata.HandlerTypes.castle: nt = NodeType.House; break;
                    case FieldMetadata.HandlerTypes.inOut: nt = NodeType.InOut; break;
                }
                
                var newNode = new Node();
                // Depth is derived from height, e.g. y 20 gives z 2; the vector is then copied
                // into the node.
                wp.pointPosition.z = wp.pointPosition.y / 10f;
                newNode.position = wp.pointPosition;
                newNode.type = nt;

                nodes[i] = newNode;

                // The waypoint's array position is its node id, so connectionsId values must index
                // the same waypoints array.
                int indexSort = i;

                foreach(int id in wp.connectionsId)
                {
                    var min = Mathf.Min(indexSort, id);
                    var max = Mathf.Max(indexSort, id);
                    // The key orders the pair as min then max, so waypoint 2 listing 5 and
                    // waypoint 5 listing 2 produce the same key and only the first becomes a
                    // Connection. That connection keeps the lister as indexA, and its path stays
                    // the empty default, so it is a straight line between the two nodes.
                    var key = min.ToString("{000}") + max.ToString("{000}");

                    if(!doubleCheckSet.Contains(key))
                    {
                        doubleCheckSet.Add(key);

                        var newConnection = new Connection();
                        newConnection.indexA = indexSort;
                        newConnection.indexB = id;
                        connectionList.Add(newConnection);
                    }
                }
            }

            // The nodes and connections must be assigned before Init, which reads both arrays to
            // build nodeDic and the adjacency lists.
            var go = new GameObject("Field");
            var field = go.AddComponent<Field>();
            field.nodes = nodes;
            field.connections = connectionList.ToArray();
            field.boundsMax = metadata.boundaries;

            field.Init();

            return field;
        }

        /// <summary>
        /// Needs Init to have filled nodeDic; asking for InOut gets an empty array, because InOut
        /// nodes are filed under In and Out.
        /// </summary>
        public int GetRandomNode(NodeType type, int except = -1)
        {
            return GetRandomNode(nodeDic[type], except);
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound. With indices {3, 7, 9} and except 7,
        /// the pick comes from {3, 9}; at least one index other than except must remain.
        /// </summary>
        private int GetRandomNode(int[] nodesIndex, int except)
        {
            if(except < 0) return nodesIndex[Random.Range(0, nodesIndex.Length)];

            List<int> temp = new List<int>(nodesIndex.Length);

            for(int i = 0; i < nodesIndex.Length; i++)
            {
                if(nodesIndex[i] != except) temp.Add(nodesIndex[i]);
            }

            return temp[Random.Range(0, temp.Count)];
        }

        public Vector3 GetNodePosition(int nodeIndex)
        {
            return nodes[nodeIndex].position;
        }

        /// <summary>
        /// Connections whose ends are both Normal are preferred; any connection is used only when
        /// none qualifies, so at least one connection must exist.
        /// </summary>
        public Vector3 GetRandomPosition()
        {
            List<Connection> canReachConnectList = new List<Connection>();

            for(int i = 0; i < connections.Length; i++)
            {
                var c = connections[i];

                if(nodes[c.indexA].type == NodeType.Normal && nodes[c.indexB].type == NodeType.Normal)
                {
                    canReachConnectList.Add(c);
                }
            }

            Connection rConnect;

            if(canReachConnectList.Count > 0)
            {
                rConnect = canReachConnectList[Random.Range(0, canReachConnectList.Count)];
            }
            else
            {
                rConnect = connections[Random.Range(0, connections.Length)];
            }

            var path = rConnect.path;
            var t = nodes[rConnect.indexA].position;

            // At each intermediate point a coin flip either returns a random point on the current
            // segment or moves on, so earlier segments win more often: with two path points the
            // three segments get 1/2, 1/4 and 1/4. With an empty path the point lies on the
            // straight segment from A to B.
            for(int i = 0; i < path.Length; i++)
            {
                var p = path[i];

                if(Random.value > 0.5f)
                {
                    return t + ((p - t) * Random.value);
                }
                else
                {
                    t = p;
                }
            }

            return t + ((nodes[rConnect.indexB].position - t) * Random.value);
        }

        #region TO BATTLE
        public Vector3 FindPointOnRoute(Vector3 globalPos)
        {
            return FindLocationOnRoute(globalPos).position;
        }

        /// <summary>
        /// Projects globalPos onto every segment of every connection and keeps the closest
        /// projection overall. t is that projection's distance along its connection divided by the
        /// connection's full length, and it picks the nearer endpoint. With no connections the
        /// default Location is returned: zero position, null connection, node 0.
        /// </summary>
        private Location FindLocationOnRoute(Vector3 globalPos)
        {
            var closestSquaredLength = float.MaxValue;
            var t = 0f;

            Connection closestConnect = null;
            Vector3 closestPosition = new Vector3();

            for(int i = 0, length = connections.Length; i < length; i++)
            {
                var con = connections[i];
                var last = nodes[con.indexA].position;
                var path = con.path;

                // 연결 길이, 각 실제 포인트부터 연결 종점까지의 길이 - 종점에서 가장 가까울수록 노드에서 멀음
                var linkLength = 0f;
                var closestLength = 0f;
                for(int k = 0, linkSlice = path.Length + 1; k < linkSlice; k++)
                {
                    var next = k == path.Length ? nodes[con.indexB].position : path[k];
                    var v = next - last;
                    var w = globalPos - last;
                    var c1 = Vector3.Dot(v, w);
                    var c2 = v.sqrMagnitude;
                    // b is the projection's fraction along the segment, clamped below to its
                    // endpoints; a zero-length segment gives NaN here, so its squared distance is
                    // NaN and never wins the comparison.
                    var b = c1 / c2;

                    var Pb = last + (v * b);

                    if(b < 0)
                        Pb = last;
                    else if(b > 1)
                        Pb = next;

                    var squaredLength = (globalPos - Pb).sqrMagnitude;

                    if(squaredLength < closestSquaredLength)
                    {
                        closestSquaredLength = squaredLength;
                        // Distance from node A along the connection to the projection, e.g. 4 for
                        // the first segment plus 3 into the second gives 7.
                        closestLength = linkLength + (Pb - last).magnitude;
                        closestConnect = con;
                        closestPosition = Pb;
                    }

                    linkLength += v.magnitude;
                    last = next;
                }

                // t is only recomputed for the connection that currently holds the closest point;
                // if later connections are farther, t keeps the value from this one. Example:
                // closestLength 7 of linkLength 10 gives t 0.7, so node B is chosen.
                if(con == closestConnect)
                {
                    t = closestLength / linkLength;
                }
            }

            // 찾아낸 거리를 기반으로 어떤 노드인지 찾아낸다.
            Location result = new Location();
            if(closestConnect != null)
            {
                result.position = closestPosition;
                result.connection = closestConnect;
                
                //중간보다 B 노드 쪽이면 거리상의 노드는 B
                if(t > 0.5f) result.nodeIndex = closestConnect.indexB;
                //중간보다 A 노드 쪽이면 거리상의 노드는 A
                else result.nodeIndex = closestConnect.indexA;
            }

            return result;
        }

        /// <summary>
        /// Joins exact endpoints to a node path without doubling back. The first case covers a
        /// search from a node to itself, returned as two copies of one position. If from and to lie
        /// on one line through that node, the route becomes just from to to, written into the given
        /// array.
        /// </summary>
        private Route MakeRoute(Vector3 from, Vector3[] path, Vector3 to)
        {
            if(path.Length < 3 && path[0] == path[1])
            {
                float dot = Vector3.Dot((path[0] - from).normalized, (path[0] - to).normalized);

                if(dot > 0.9f || dot < -0.9f)
                {
                    path[0] = from;
                    path[1] = to;

                    return new Route(path);
                }
            }

            List<Vector3> route = new List<Vector3>(path.Length + 2);
            
            var first = path[0];
            // When from already lies between the first two points, e.g. path (0,0),(10,0) and from
            // (3,0), the directions to them are opposite (dot -1). The first point is then
            // replaced by from instead of having from prepended, so the route starts (3,0),(10,0).
            if(first == from || Vector3.Dot((first - from).normalized, (path[1] - from).normalized) < -0.9f)
            {
                route.AddRange(path);
                route[0] = from;
            }
            else
            {
                route.Add(from);
                route.AddRange(path);
            }

            var last = path[path.Length - 1];

            // The same test at the end: to replaces the last point when it lies between the last
            // two points or equals the last point, otherwise it is appended.
            if(last == to || Vector3.Dot((last - to).normalized, (path[path.Length - 2] - to).normalized) < -0.9f)
            {
                route[route.Count - 1] = to;
            }
            else
            {
                route.Add(to);
            }

            return new Route(route.ToArray());
        }

        /// <summary>
        /// Starts at the endpoint of posFrom's nearest connection on posFrom's side of its
        /// midpoint. The path's own last point is passed as the target, so the route ends exactly
        /// on the destination node.
        /// </summary>
        public Route BuildRoute(Vector3 posFrom, int toNode, SearchType searchType)
        {
            int nodeFrom = FindLocationOnRoute(posFrom).nodeIndex;
            var path = BuildRoute(nodeFrom, toNode, searchType);

            var last = path[path.Length - 1];
            return MakeRoute(posFrom, path, last);
        }

        public Route BuildRoute(int fromNode, Vector3 toPos, SearchType searchType)
        {
            int nodeTo = FindLocationOnRoute(toPos).nodeIndex;
            var path = BuildRoute(fromNode, nodeTo, searchType);

            var from = path[0];
            // For In and InOut start nodes the route begins 5.12 units beyond path[0], away from
            // path[1]. Example: path[0] (0,0), path[1] (10,0) gives from (-5.12,0), which
            // MakeRoute prepends, so the mover enters through the node.
            switch(nodes[fromNode].type)
            {
                case NodeType.In:
                case NodeType.InOut:
                    var secondToLast = path[0];
                    var last = path[1];
                    from = secondToLast + ((secondToLast - last).normalized * 5.12f);
                    break;
            }

            return MakeRoute(from, path, toPos);
        }

        /// <summary>
        /// Both points are snapped to their nearest connection, and the snapped positions, not the
        /// raw ones, become the route's ends.
        /// </summary>
        public Route BuildRoute(Vector3 from, Vector3 to, SearchType searchType)
        {
            var fromLocation = FindLocationOnRoute(from);
            var toLocation = FindLocationOnRoute(to);

            return BuildRoute(fromLocation, toLocation, searchType);
        }

        private Route BuildRoute(Location fromLocation, Location toLocation, SearchType searchType)
        {
            var pts = BuildRoute(fromLocation.nodeIndex, toLocation.nodeIndex, searchType);
            return MakeRoute(fromLocation.position, pts, toLocation.position);
        }
        #endregion

        /// <summary>
        /// Returns node positions and connection points from nodeFrom to nodeTo, in travel order.
        /// The first phase is a stack-based label-correcting search, not a priority-queue Dijkstra:
        /// a node is pushed again whenever its distance drops, so distances settle to the shortest
        /// path lengths within the reachable part of the graph.
        /// </summary>
        public Vector3[] BuildRoute(int nodeFrom, int nodeTo, SearchType searchType)
        {
            if(isReady == false) Init();
            if(nodeFrom == nodeTo) return new Vector3[] { nodes[nodeFrom].position, nodes[nodeFrom].position };

            var fromNode = nodes[nodeFrom];
            var toNode = nodes[nodeTo];

            // 출발 노드를 탐색 시작 노드로 추가
            var pending = new Stack<Node>();
            pending.Push(fromNode);

            // 시작 노드에서 각 노드까지의 거리를 측정해두고 그 거리를 점차 줄여나간다.
            var visit = new bool[nodes.Length];
            var distances = new float[nodes.Length];

            for(int i = 0, length = distances.Length; i < length; i++)
            {
                distances[i] = float.MaxValue;
            }

            // index is set only by Connection.Connect, so it matches the array position only for
            // nodes that belong to some connection.
            distances[fromNode.index] = 0f;

            while(pending.Count > 0)
            {
                // 처리할 노드를 꺼내온다.
                var current = pending.Pop();

                // 처리한 노드는 visit에 true 반환하도록 설정
                visit[current.index] = true;

                // 현재까지의 거리
                var lastDistance = distances[current.index];

                // 현재 노드에서 연결된 다른 노드들
                var list = current.connectionList;

                for(int i = 0, length = list.Count; i < length; i++)
                {
                    var link = list[i];
                    var child = link.node;
                    var index = child.index;
                    var savedDistance = distances[index];
                    var childDistance = lastDistance + link.length;

                    //시작 노드부터 현재까지의 거리 + 현재부터 연결된 노드까지의 거리가
                    // 시작 노드부터 연결된 노드까지의 거리보다 작다면, 기존 값을 측정한 거리로 갱신하고 탐색 목록에 추가함.
                    // 가장 빠른 경로를 찾기 위해, 한번 경로가 결정되어도 탐색 과정중 동일 노드와 연결된 노드는 다시 비교함.
                    // 시작 노드에서 가까워야 값이 작음
                    if(savedDistance > childDistance)
                    {
                        distances[index] = childDistance;
                        pending.Push(child);
                    }
                    else if(visit[index] == false)
                    {
                        pending.Push(child);
                    }
                }
            }
            
            // 도착지점에서부터 출발지점으로, 최단경로로 역추적하기
            List<Vector3> moveRoute = new List<Vector3>();

            // visit의 이전 값은 폐기함
            visit = new bool[visit.Length];
            // Stack order holds the walk from the destination back toward the start; popping a
            // node with no unvisited neighbours backtracks one step.
            var findStack = new Stack<Node>();
            findStack.Push(toNode);

            while(findStack.Count > 0)
            {
                var now = findStack.Peek();
                visit[now.index] = true;

                var nextList = now.connectionList;

                var nextLink = new Connection.Link();

                // 이 노드에서 연결된 모든 노드에 대해서
                // 처리되지 않은(visit이 false) 가장 들어오는 비용이 낮은 노드를 찾음.
                // 측정된 거리 값중 적은걸 찾음
                var min = distances[now.index];
                // Because min starts at this node's own distance and the test is <=, Shortest only
                // accepts neighbours whose distance plus link length equals it, which puts them on
                // a shortest path. Among ties, the last in list order wins.
                bool pop = true;

                for(int i = 0, length = nextList.Count; i < length; i++)
                {
                    var nextPath = nextList[i];

                    if(visit[nextPath.node.index] == false)
                    {
                        pop = false;
                        var dist = distances[nextPath.node.index] + nextPath.length;

                        switch(searchType)
                        {
                            case SearchType.Shortest:
                                if(dist <= min)
                                {
                                    min = dist;
                                    nextLink = nextPath;
                                }

                                break;
                            // Random ignores distances: each unvisited neighbour replaces the
                            // current choice with probability 0.5, so the result can be any
                            // connected walk rather than a shortest one.
                            case SearchType.Random:

                                if(Random.value > 0.5f)
                                {
                                    min = dist;
                                    nextLink = nextPath;
                                }

                                break;
                        }
                    }
                }

                // 리스트 처리 결과
                if(pop)
                {
                    // 처리 되지 않은 녀석이 없으면 pop
                    findStack.Pop();
                }
                else
                {
                    // 위에서 못찾았으면, 순서대로 아무거나 미반복된 녀석을 선택
                    if(nextLink.node == null)
                    {
                        for(int i = 0, length = nextList.Count; i < length; i++)
                        {
                            var n = nextList[i];

                            if(visit[n.node.index] == false)
                            {
                                nextLink = n;
                                break;
                            }
                        }
                    }

                    var next = nextLink.node;

                    //출발지점까지 갔으면 여기에서 끝내기
                    if(next != fromNode)
                    {
                        // The start node is never pushed here; it is added on top afterwards so
                        // the stack reads start to destination from top to bottom.
                        findStack.Push(next);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            //출발 지점 추가하기
            findStack.Push(nodes[nodeFrom]);

            // Each pop adds the node's position and the points of its link to the node below. The
            // B-side link holds a reversed copy, so A to B to C yields A, the A–B points, B, the
            // B–C points, then C.
            while(findStack.Count > 1)
            {
                var from = findStack.Pop();
                var to = findStack.Peek();

                var list = from.connectionList;

                moveRoute.Add(from.position);

                for(int i = 0, length = list.Count; i < length; i++)
                {
                    var l = list[i];

                    if(l.node == to)
                    {
                        moveRoute.AddRange(l.path);
                        break;
                    }
                }
            }

            moveRoute.Add(toNode.position);

            return moveRoute.ToArray();
        }

        /// <summary>
        /// Indexes nodes by type and rebuilds every adjacency list. The lists are cleared first
        /// because Connect only appends, so running Init again after Edit would otherwise duplicate
        /// links.
        /// </summary>
        private void Init()
        {
            var typeChecker = Enum.GetValues(typeof(NodeType));
            var checker = new Dictionary<NodeType, List<int>>();

            for(int i = 0; i < typeChecker.Length; i++)
            {
                var type = (NodeType)typeChecker.GetValue(i);
                checker.Add(type, new List<int>());
            }

            for(int i = 0, length = nodes.Length; i < length; i++)
            {
                var n = nodes[i];

                switch(n.type)
                {
                    case NodeType.InOut:
                    checker[NodeType.In].Add(i);
                    checker[NodeType.Out].Add(i);
                    break;
                    default:
                    checker[n.type].Add(i);
                    break;
                }

                n.ClearConnectionList();
            }

            nodeDic.Clear();
            foreach(var pair in checker)
            {
                nodeDic.Add(pair.Key, pair.Value.ToArray());
            }

            for(int i = 0, length = connections.Length; i < length; i++)
            {
                connections[i].Connect(nodes);
            }

            isReady = true;
        }

        /// <summary>
        /// Feeds every point through the editor and writes results back. Connections with an
        /// out-of-range end index are skipped. The final segment to node B is only shown, and its
        /// returned value is discarded. A node's Transform position, when present, overrides the
        /// stored position and receives the edited one.
        /// </summary>
        public void Edit(IEditor editor)
        {
            isReady = false;

            for(int i = 0; i < connections.Length; i++)
            {
                var con = connections[i];

                if(con.indexA > -1 && con.indexA < nodes.Length && con.indexB > -1 && con.indexB < nodes.Length)
                {
                    var path = con.path;
                    var lastPos = nodes[con.indexA].position;

                    for(int k = 0; k < path.Length; k++)
                    {
                        var newPos = editor.EditConnection(lastPos, path[k], true);
                        path[k] = newPos;
                        lastPos = newPos;
                    }

                    editor.EditConnection(lastPos, nodes[con.indexB].position, false);
                }
            }

            for(int i = 0; i < nodes.Length; i++)
            {
                var n = nodes[i];
                var nodePosition = n.position;

                if(n.transform != null)
                {
                    nodePosition = n.transform.position;
                }

                n.position = editor.EditNode(i, nodePosition, n.type);

                if(n.transform != null)
                {
                    n.transform.position = n.position;
                }
            }

            boundsMax = editor.EditBounds(boundsMax);
        }

        /// <summary>
        /// The parameterless instance method passes the GameObject to UnityEngine.Object.Destroy,
        /// removing the whole field.
        /// </summary>
        public void Destroy()
        {
            Destroy(gameObject);
        }

        [Serializable]
        private class Node
        {
            [SerializeField]
            public NodeType type;
            [SerializeField]
            public Transform transform;
            [SerializeField]
            public Vector3 position;
            /// <summary>
            /// Runtime adjacency built by Init through Connection.Connect; each Link points to a
            /// neighbour with the points leading to it.
            /// </summary>
            public List<Connection.Link> connectionList = new List<Connection.Link>();

            [HideInInspector]
            public int index = -1;

            public void AddConnection(Connection.Link link)
            {
                // Recreates the list if it is null, so adding a link never fails on a missing
                // list.
                if(connectionList == null) connectionList = new List<Connection.Link>();

                connectionList.Add(link);
            }

            public void ClearConnectionList()
            {
                connectionList.Clear();
            }
        }

        [Serializable]
        private class Connection
        {
            /// <summary>
            /// -1 means unset; Edit skips connections whose ends are outside the node array.
            /// </summary>
            [SerializeField]
            public int indexA = -1;
            [SerializeField]
            public int indexB = -1;
            [SerializeField]
            public Vector3[] path = new Vector3[0];

            /// <summary>
            /// Length is the polyline length A to path points to B, e.g. A (0,0), path [(3,4)], B
            /// (3,10) gives 5 + 6 = 11. A's link shares this path array; B's link gets a reversed
            /// copy, so each link's points run away from its owner.
            /// </summary>
            public void Connect(Node[] nodes)
            {
                var length = 0f;

                var last = nodes[indexA].position;

                for(int i = 0, pathCount = path.Length; i < pathCount; i++)
                {
                    var p = path[i];
                    length += (p - last).magnitude;
                    last = p;
                }

                length += (nodes[indexB].position - last).magnitude;

                nodes[indexA].index = indexA;
                nodes[indexB].index = indexB;
                nodes[indexA].AddConnection(new Link(nodes[indexB], path, length));

                var temp = new Vector3[path.Length];
                Array.Copy(path, temp, temp.Length);
                Array.Reverse(temp);

                nodes[indexB].AddConnection(new Link(nodes[indexA], temp, length));
            }

            /// <summary>
            /// One directed adjacency entry: target node, points from the owner toward it, and the
            /// full connection length used as the edge cost.
            /// </summary>
            public struct Link
            {
                public Node node;
                public Vector3[] path;
                public float length;

                public Link(Node node, Vector3[] path, float length)
                {
                    this.node = node;
                    this.path = path;
                    this.length = length;
                }
            }
        }

        /// <summary>
        /// Result of FindLocationOnRoute: the snapped point, its connection and the endpoint on the
        /// snapped point's side of the midpoint.
        /// </summary>
        private struct Location
        {
            public Vector3 position;
            public Connection connection;
            public int nodeIndex;

            public Location(Vector3 pos, Connection connection, int nodeIndex)
            {
                this.position = pos;
                this.connection = connection;
                this.nodeIndex = nodeIndex;
            }
        }

        /// <summary>
        /// Callbacks used by Edit; each returns the possibly moved value, which Edit stores back
        /// except for the final segment of a connection.
        /// </summary>
        public interface IEditor
        {
            Vector3 EditNode(int index, Vector3 nodePosition, NodeType nodeType);

            Vector3 EditConnection(Vector3 posA, Vector3 posB, bool drawHandler);

            Vector3 EditBounds(Vector3 pos);
        }

        /// <summary>
        /// Selects how BuildRoute(int, int) chooses each step while tracing back from the
        /// destination.
        /// </summary>
        public enum SearchType
        {
            Shortest,
            Random
        }

        /// <summary>
        /// Build produces only Normal, House and InOut; Init files InOut under both In and Out.
        /// </summary>
        public enum NodeType
        {
            Normal = 0,
            In = 1,
            Out = 2,
            InOut = 3,
            House = 4
        }
    }
}
