/*
 * Queues path requests and hands them to Pathfinding one at a time; current holds the running
 * search's callback until FinishedProcessingPath returns the result, then the next request starts.
 * RequestPath goes through the static instance Awake sets, so it needs a manager to have awoken
 * and uses the last one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PathRequestManager : MonoBehaviour {
		private static PathRequestManager instance;
		private Queue<(Vector3 start, Vector3 end, Action<Vector3[], bool> callback)> requests = new Queue<(Vector3, Vector3, Action<Vector3[], bool>)> ();
		private Action<Vector3[], bool> current;
		private Pathfinding pathfinding;

		void Awake ()
		{
			instance = this;
			pathfinding = GetComponent<Pathfinding> ();
		}

		//Requests are worked one at a time
		public static void RequestPath (Vector3 pathStart, Vector3 pathEnd, Action<Vector3[], bool> callback)
		{
			instance.requests.Enqueue ((pathStart, pathEnd, callback));
			instance.TryProcessNext ();
		}

		private void TryProcessNext ()
		{
			if (current == null && requests.Count > 0) {
				var request = requests.Dequeue ();
				current = request.callback;
				pathfinding.StartFindPath (request.start, request.end);
			}
		}

		public void FinishedProcessingPath (Vector3[] path, bool success)
		{
			Action<Vector3[], bool> callback = current;
			// Cleared before the callback runs, so a request made from inside the callback starts
			// at once instead of waiting.
			current = null;
			callback (path, success);
			TryProcessNext ();
		}
}
