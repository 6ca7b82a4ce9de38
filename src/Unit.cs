/*
 * Moves a transform toward target along a path from PathRequestManager, requested once in Start.
 * Each successful result restarts FollowPath, which walks waypoint by waypoint at 20 units per
 * second.
 */
using UnityEngine;
using System.Collections;

public class Unit : MonoBehaviour {

		public Transform target;
		private Vector3[] path;
		private int targetIndex;
		private float speed = 20;

		void Start() {
			PathRequestManager.RequestPath(transform.position,target.position, OnPathFound);
		}

		public void OnPathFound(Vector3[] newPath, bool pathSuccessful){
			if (pathSuccessful) {
				path = newPath;
				StopCoroutine ("FollowPath");
				StartCoroutine ("FollowPath");
			} 
			
		}

		IEnumerator FollowPath() {
			Vector3 currentWaypoint = path [0];
			while (true) {
				// MoveTowards lands exactly on the waypoint once it is within one step, so this
				// equality test advances to the next waypoint; the coroutine ends after the last
				// one.
				if (transform.position == currentWaypoint) {
					targetIndex ++;
					if (targetIndex >= path.Length) {
						yield break;
					}
					currentWaypoint = path [targetIndex];
				}

				transform.position = Vector3.MoveTowards (transform.position, currentWaypoint, speed * Time.deltaTime);
				yield return null;

			}
		}

		public void OnDrawGizmos() {
			if (path != null) {
				for (int i = targetIndex; i < path.Length; i ++) {
					Gizmos.color = Color.black;
					Gizmos.DrawCube(path[i], Vector3.one);

					if (i == targetIndex) {
						Gizmos.DrawLine (transform.position, path [i]);
					}
					else {
						Gizmos.DrawLine (path [i-1],path [i]);
					}
				}
			}
		}
}
