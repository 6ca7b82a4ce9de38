/*
 * Puts the object at an offset from its parent and, while dragged, sends OnDrag with the mouse's
 * offset from the parent clamped to 0..1 on each axis.
 */
using UnityEngine;

public class Draggable : MonoBehaviour {

		//Drag point is 0..1 from the parent's position
		void SetDragPoint (Vector3 point)
		{
			transform.position = transform.parent.position + point;
		}

		void OnMouseDrag ()
		{
			Vector3 point = Input.mousePosition - transform.parent.position;
			SendMessage ("OnDrag", new Vector3 (Mathf.Clamp01 (point.x), Mathf.Clamp01 (point.y), 0));
		}
}
