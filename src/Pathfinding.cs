/*
 * Runs A* over the Grid's nodes as a coroutine and returns the path to the PathRequestManager on
 * the same object. The whole search runs before the single yield, so the result arrives on a later
 * frame and never inside the request call. An unwalkable or unreachable target gives an empty
 * array and false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Pathfinding : MonoBehaviour {
		private Grid grid;
		private PathRequestManager requestManager;

		void Awake ()
		{
			grid = GetComponent<Grid> ();
			requestManager = GetComponent<PathRequestManager> ();
		}

		public void StartFindPath (Vector3 startPosition, Vector3 targetPosition)
		{
			StartCoroutine (FindPath (startPosition, targetPosition));
		}

		//A* over walkable nodes
		IEnumerator FindPath (Vector3 startPosition, Vector3 targetPosition)
		{
			Node startNode = grid.NodeFromWorldPoint (startPosition);
			Node targetNode = grid.NodeFromWorldPoint (targetPosition);
			bool success = false;
			if (targetNode.walkable) {
				Heap<Node> openSet = new Heap<Node> (grid.MaxSize);
				HashSet<Node> closedSet = new HashSet<Node> ();
				// Only the start's cost is reset; other nodes keep costs from earlier searches,
				// and the Contains test below overwrites them the first time each is reached.
				startNode.gCost = 0;
				openSet.Add (startNode);
				while (openSet.Count > 0 && !success) {
					Node current = openSet.RemoveFirst ();
					closedSet.Add (current);
					success = current == targetNode;
					foreach (Node neighbour in grid.GetNeighbours (current)) {
						if (!neighbour.walkable || closedSet.Contains (neighbour)) {
							continue;
						}
						int cost = current.gCost + GetDistance (current, neighbour);
						if (cost < neighbour.gCost || !openSet.Contains (neighbour)) {
							neighbour.gCost = cost;
							neighbour.hCost = GetDistance (neighbour, targetNode);
							neighbour.parent = current;
							if (openSet.Contains (neighbour)) {
								openSet.UpdateItem (neighbour);
							} else {
								openSet.Add (neighbour);
							}
						}
					}
				}
			}
			yield return null;
			// When start and target share a node, the search succeeds at once and RetracePath
			// returns an empty array.
			requestManager.FinishedProcessingPath (success ? RetracePath (startNode, targetNode) : new Vector3[0], success);
		}

		//Waypoints are the nodes where the path turns, and the target
		private Vector3[] RetracePath (Node startNode, Node endNode)
		{
			List<Vector3> waypoints = new List<Vector3> ();
			Vector3 oldDirection = Vector3.zero;
			for (Node node = endNode; node != startNode; node = node.parent) {
				Vector3 direction = new Vector3 (node.gridX - node.parent.gridX, node.gridY - node.parent.gridY, 0);
				// Walking back from the target, a node is kept where its incoming step differs
				// from the next one; for (0,0), (1,0), (2,0), (3,1) that keeps (2,0) and (3,1),
				// and never the start.
				if (node == endNode || direction != oldDirection) {
					waypoints.Add (node.worldPosition);
				}
				oldDirection = direction;
			}
			waypoints.Reverse ();
			return waypoints.ToArray ();
		}

		private int GetDistance (Node a, Node b)
		{
			int x = Mathf.Abs (a.gridX - b.gridX);
			int y = Mathf.Abs (a.gridY - b.gridY);
			// Ten per straight step and fourteen per diagonal: dx 3 and dy 1 give 14 + 20 = 34.
			return x > y ? 14 * y + 10 * (x - y) : 14 * x + 10 * (y - x);
		}
}
