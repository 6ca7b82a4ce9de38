/*
 * Converts 2D vectors to 3D with z set to 0, and back by dropping z.
 */
using UnityEngine;

namespace MySuper {
	public static class VectorExtensions {
		public static Vector3 ToVector3 (this Vector2 v)
		{
			return new Vector3 (v.x, v.y, 0);
		}

		public static Vector2 ToVector2 (this Vector3 v)
		{
			return new Vector2 (v.x, v.y);
		}
	}
}
