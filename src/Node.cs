/*
 * A grid cell for A*: Grid sets its walkability, centre and indices, while Pathfinding rewrites
 * the costs, parent and heap slot on each search, so nodes carry values over from earlier
 * searches.
 */
using UnityEngine;

public class Node : IHeapItem<Node> {
		public bool walkable;
		public Vector3 worldPosition;
		public int gridX;
		public int gridY;
		public int gCost;
		public int hCost;
		public Node parent;

		public int fCost {
			get { return gCost + hCost; }
		}

		public int HeapIndex { get; set; }

		//Lower f cost comes first, then lower h cost
		public int CompareTo (Node other)
		{
			int compare = fCost.CompareTo (other.fCost);
			if (compare == 0) {
				compare = hCost.CompareTo (other.hCost);
			}
			return compare;
		}
}
