/*
 * Covers a rectangle centred on this object with square nodes and marks a node unwalkable where a
 * circle of nodeRadius at its centre overlaps the mask. InitGrid has to run first, since the other
 * members read the array and sizes it fills; Pathfinding then uses the neighbour and world-point
 * lookups.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid : MonoBehaviour {
		public LayerMask unwalkableMask;
		public Vector2 gridWorldSize;
		public float nodeRadius;

		private Node[,] grid;
		private int gridSizeX;
		private int gridSizeY;

		//Lay nodes over the grid's area, walls make nodes unwalkable
		public void InitGrid ()
		{
			float nodeDiameter = nodeRadius * 2;
			// A 16 by 10 area with radius 0.25 gives 32 by 20 nodes; sizes that don't divide
			// evenly are rounded.
			gridSizeX = Mathf.RoundToInt (gridWorldSize.x / nodeDiameter);
			gridSizeY = Mathf.RoundToInt (gridWorldSize.y / nodeDiameter);
			grid = new Node[gridSizeX, gridSizeY];
			Vector3 bottomLeft = transform.position - new Vector3 (gridWorldSize.x / 2, gridWorldSize.y / 2, 0);
			for (int x = 0; x < gridSizeX; x++) {
				for (int y = 0; y < gridSizeY; y++) {
					Vector3 point = bottomLeft + new Vector3 (x * nodeDiameter + nodeRadius, y * nodeDiameter + nodeRadius, 0);
					grid [x, y] = new Node { walkable = Physics2D.OverlapCircle (point, nodeRadius, unwalkableMask) == null, worldPosition = point, gridX = x, gridY = y };
				}
			}
		}

		public int MaxSize {
			get { return gridSizeX * gridSizeY; }
		}

		public List<Node> GetNeighbours (Node node)
		{
			List<Node> neighbours = new List<Node> ();
			for (int x = node.gridX - 1; x <= node.gridX + 1; x++) {
				for (int y = node.gridY - 1; y <= node.gridY + 1; y++) {
					// Diagonals count, so an inner node has eight neighbours and a corner node
					// three.
					if (x >= 0 && x < gridSizeX && y >= 0 && y < gridSizeY && grid [x, y] != node) {
						neighbours.Add (grid [x, y]);
					}
				}
			}
			return neighbours;
		}

		public Node NodeFromWorldPoint (Vector3 worldPosition)
		{
			int x = (int)((worldPosition.x - transform.position.x + gridWorldSize.x / 2) / (nodeRadius * 2));
			int y = (int)((worldPosition.y - transform.position.y + gridWorldSize.y / 2) / (nodeRadius * 2));
			// Casting truncates and clamping sends outside points to the nearest edge node; x = 0
			// with the grid at the origin gives (0 + 8) / 0.5 = 16.
			return grid [Mathf.Clamp (x, 0, gridSizeX - 1), Mathf.Clamp (y, 0, gridSizeY - 1)];
		}
}
