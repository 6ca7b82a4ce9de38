// A plain stand-in for the Unity engine's 2D physics: axis-aligned boxes, bodies that move by their velocity,
// and a message to both sides when two boxes begin to overlap. No bounce, no pushing apart.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Collider2D : Component {
	/// <summary>
	/// Unity's Collider2D has no size; BoxCollider2D does, and here every collider is such a box.
	/// </summary>
	public Vector2 size = new Vector2 (1, 1);
	public bool isTrigger;

	internal bool Hit (int layerMask) => (layerMask & 1 << gameObject.layer) != 0;
	internal Vector2 Min => transform.position - (Vector3)size * 0.5f;
	internal Vector2 Max => transform.position + (Vector3)size * 0.5f;
}

public class Rigidbody2D : Component {
	public Vector2 velocity;
}

public class Collision2D {
	public GameObject gameObject;
}

public struct RaycastHit2D {
	public Collider2D collider;
}

public static class Physics2D {
	private static HashSet<(Collider2D, Collider2D)> ignored = new (), touching = new ();

	public static void IgnoreCollision (Collider2D collider1, Collider2D collider2, bool ignore = true)
	{
		foreach (var pair in new[] { (collider1, collider2), (collider2, collider1) }) {
			if (ignore) {
				ignored.Add (pair);
			} else {
				ignored.Remove (pair);
			}
		}
	}

	// The nearest box that the ray meets within distance, or a null collider.
	public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance, int layerMask)
	{
		direction.Normalize ();
		RaycastHit2D hit = new RaycastHit2D ();
		foreach (Collider2D c in Engine.All<Collider2D> ()) {
			float near = 0, far = distance;
			if (c.Hit (layerMask) && Slab (origin.x, direction.x, c.Min.x, c.Max.x, ref near, ref far) && Slab (origin.y, direction.y, c.Min.y, c.Max.y, ref near, ref far)) {
				distance = near;
				hit.collider = c;
			}
		}
		return hit;
	}

	private static bool Slab (float origin, float direction, float min, float max, ref float near, ref float far)
	{
		if (direction == 0) {
			return origin >= min && origin <= max;
		}
		float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
		near = Math.Max (near, Math.Min (t1, t2));
		far = Math.Min (far, Math.Max (t1, t2));
		return near <= far;
	}

	public static Collider2D OverlapCircle (Vector2 point, float radius, int layerMask) => Engine.All<Collider2D> ().Find (c => {
		Vector3 d = (Vector3)point - new Vector2 (Math.Clamp (point.x, c.Min.x, c.Max.x), Math.Clamp (point.y, c.Min.y, c.Max.y));
		return c.Hit (layerMask) && d.magnitude < radius;
	});

	internal static void Clear ()
	{
		ignored.Clear ();
		touching.Clear ();
	}

	internal static void Simulate ()
	{
		foreach (Rigidbody2D body in Engine.All<Rigidbody2D> ()) {
			// Bodies move by velocity alone; in Unity a dynamic Rigidbody2D also falls under
			// gravity unless its gravity scale is zero.
			body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
		}
		List<Collider2D> colliders = Engine.All<Collider2D> ();
		List<bool> moving = colliders.ConvertAll (c => c.GetComponent<Rigidbody2D> () != null);
		HashSet<(Collider2D, Collider2D)> now = new ();
		for (int i = 0; i < colliders.Count; i++) {
			for (int j = i + 1; j < colliders.Count; j++) {
				Collider2D a = colliders [i], b = colliders [j];
				if ((moving [i] || moving [j]) && !ignored.Contains ((a, b)) && a.Max.x > b.Min.x && b.Max.x > a.Min.x && a.Max.y > b.Min.y && b.Max.y > a.Min.y && now.Add ((a, b)) && !touching.Contains ((a, b))) {
					if (a.isTrigger || b.isTrigger) {
						a.SendMessage ("OnTriggerEnter2D", b);
						b.SendMessage ("OnTriggerEnter2D", a);
					} else {
						a.SendMessage ("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
						b.SendMessage ("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
					}
				}
			}
		}
		// Only enter messages are sent; Unity also sends OnCollisionExit2D and OnTriggerExit2D
		// when a pair parts.
		touching = now;
	}
}
