/*
 * Drives a bot through the level along paths from PathRequestManager. Start sorts the scene's
 * flags into own and enemy by team, picks a random first point and requests a path. OnPathFound
 * then starts the FollowPath coroutine. Whenever a path fails or ends, or the bot is dead,
 * WhereToGo chooses the next target. In capture the flag that choice follows the flag state, with
 * returnOwnFlag marking a return in progress; without an own flag the bot wanders between random
 * grid points. Start reads bot.teamId, so Init must already have run.
 */
using UnityEngine;
using System.Collections;

public class BotMovement : PlayerMovement {
		private Bot bot;

		private Vector3 target;
		private Vector3[] path;
		private int targetIndex;

		private Grid grid;

		private Flag ownFlag;
		private Flag enemyFlag;
		public bool returnOwnFlag;
		private System.Random rand;

		public void Init (Bot b)
		{
			bot = b;			
		}

		private void Start ()
		{
			//Get flags
			Flag[] flags = FindObjectsOfType(typeof(Flag)) as Flag[];
			rand = new System.Random ();
			foreach(Flag f in flags){
				// Any flag not on the bot's team becomes enemyFlag; if several such flags exist,
				// the last one found wins.
				if(f.teamId == bot.teamId){
					ownFlag = f;
				}else{
					enemyFlag = f;
				}
			}

			grid = GameObject.Find ("Grid").GetComponent<Grid> ();

			GoToPoint ();

			PathRequestManager.RequestPath (transform.position, target, OnPathFound);
		}

		public override void Update ()
		{
		}

		public void WhereToGo (bool isMoving)
		{
			//Check if bot belongs to team if so do flag stuff
			if (ownFlag != null) {
				// Branches are tried in order: finish a return, start one, follow a flag that
				// moved, carry a held flag home, then grab a nearby enemy flag or pick a new goal.
				if (ownFlag.FlagOnBase () && returnOwnFlag) {
					Debug.Log ("Flag is returned");
					//Flag is returned
					returnOwnFlag = false;
					GoToPoint ();
				} else if (!ownFlag.FlagOnBase () && !returnOwnFlag) {
					//Get flag back
					Debug.Log ("Get flag back");
					MoveTo (ownFlag.transform.position);
					returnOwnFlag = true;
				} else if (returnOwnFlag && ownFlag.transform.position != target) {
					//Flag is on different location
					Debug.Log ("Flag is on different location");
					MoveTo (ownFlag.transform.position);
				} else if (bot.IsHoldingFlag ()) {
					//Bot has flag and can score
					Debug.Log ("Take flag to own flag to score");
					MoveTo (ownFlag.transform.position);
				} else {
					// Within 2 units of an enemy flag that is on its base or dropped, the bot
					// heads for it even while it is already moving.
					if ((enemyFlag.FlagOnBase () || enemyFlag.IsFlagDropped ()) && Mathf.Abs (Vector3.Distance (transform.position, enemyFlag.transform.position)) < 2.0f) {
						MoveTo (enemyFlag.transform.position);
					} else {
						if (!isMoving) {
							if (returnOwnFlag) {
								MoveTo (ownFlag.transform.position);
							} else {
								//50% chance to go to enemy flag
								int chance = rand.Next (100);
								// rand.Next(100) yields 0 to 99, so values 0 to 49 give the 50%
								// chance, taken only while the enemy flag sits on its base.
								if (chance < 50 && enemyFlag.FlagOnBase ()) {
									MoveTo (enemyFlag.transform.position);
								} else {
									GoToPoint ();
								}
							}
						}
					}
				}
			} else {
				//Team mode isn't on
				if (!isMoving) {
					GoToPoint ();
				}
			}			
		}

		protected void InputMovement (Vector3 pos)
		{
			//Translate player to position
			Vector3 dir = new Vector3 (pos.x - transform.position.x, pos.y - transform.position.y, 0.0f);
			dir.Normalize ();
			movement = dir * walkSpeed;
			GetComponent<Rigidbody2D> ().velocity = movement;
			if (GetComponent<Rigidbody2D> ().velocity.x != 0.0f || GetComponent<Rigidbody2D> ().velocity.y != 0.0f) {
				Walk ();
			}
		}

		private void MoveTo (Vector3 pos)
		{
			StopCoroutine ("FollowPath");
			// The running path is stopped before the new request so the old route isn't followed
			// while the new one is computed; the target is flattened to z = 0.
			target = new Vector3 (pos.x, pos.y, 0);
			PathRequestManager.RequestPath (transform.position, target, OnPathFound);
		}

		public void StopMove(){
			StopCoroutine ("FollowPath");
		}

		private void GoToPoint ()
		{
			//Choose random spot on grid and make sure the spot is far enough
			float x = rand.Next ((int)(-grid.gridWorldSize.x / 2 * 100), (int)(grid.gridWorldSize.x / 2 * 100));
			float y = rand.Next ((int)(-grid.gridWorldSize.y / 2 * 100), (int)(grid.gridWorldSize.y / 2 * 100));
			Vector3 point = new Vector3 (x / 100, y / 100, 0);
			if (Vector3.Distance (transform.position, point) > 4) {
				MoveTo (point);
			} else {
				GoToPoint ();
			}
		}

		public void OnPathFound (Vector3[] newPath, bool pathSuccessful)
		{
			if (pathSuccessful) {
				path = newPath;
				StopCoroutine ("FollowPath");
				StartCoroutine ("FollowPath");
			} else {
				WhereToGo (false);
			}

		}

		IEnumerator FollowPath ()
		{
			targetIndex = 0;
			if (path.Length <= 0) {
				WhereToGo (false);
				yield break;
			}
			Vector3 currentWaypoint = path [0];
			while (true) {
				// A waypoint counts as reached only on exact position equality; the snapping
				// branch below makes that possible.
				if (transform.position == currentWaypoint) {
					targetIndex++;
					if (targetIndex >= path.Length) {
						// While returning the own flag, a flag that has moved away from the target
						// triggers a new decision straight away.
						if (returnOwnFlag) {
							//Don't stop going to own flag until it's returned
							if (ownFlag.transform.position != target) {
								WhereToGo (false);
								yield break;
							} else {
								yield return null;
							}						
						}
						WhereToGo (false);
						yield break;
					}
					currentWaypoint = path [targetIndex];
				}
		
				float dis = Mathf.Abs (Vector3.Distance (transform.position, currentWaypoint));
				if (bot.IsAlive ()) {
					// Within 0.1 of the waypoint the rigidbody is stopped and the bot steps onto
					// it, so the equality test above can succeed; farther away, velocity moves it.
					if (dis < 0.1f) {
						GetComponent<Rigidbody2D> ().velocity = Vector3.zero;
						transform.position = Vector3.MoveTowards (transform.position, currentWaypoint, walkSpeed * Time.deltaTime);
					} else {
						InputMovement (currentWaypoint);
					}
				} else {
					WhereToGo (false);
				}
				yield return null;
			}
		}

		public void OnDrawGizmos ()
		{
			//When path is found, draw it so it's possible to see how bot is trying to accomplish it
			if (path != null) {
				// Only the remaining waypoints are drawn, starting at targetIndex, with the first
				// one joined to the bot's position.
				for (int i = targetIndex; i < path.Length; i++) {
					Gizmos.color = Color.black;
					Gizmos.DrawCube (path [i], Vector3.one * (grid.nodeRadius + .1f));
			
					if (i == targetIndex) {
						Gizmos.DrawLine (transform.position, path [i]);
					} else {
						Gizmos.DrawLine (path [i - 1], path [i]);
					}
				}
			}
		}
}
