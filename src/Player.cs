/*
 * Holds a player's identity, team, colour, score and carried flag, and runs death and respawn.
 * PlayerHit marks it dead, stops it, drops any flag and calls StartRespawn by RPC; Respawn waits
 * two seconds, moves it to a spawn point, refills its bullets and revives it, then clears
 * respawned a second later.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {
		public int playerId;
		public int teamId;
		public int controllerId;
		public Color playerColor;
		public int score;
		public Transform[] spawnPoints;
		public Flag flag;

		//Player can't be hit while respawning
		public bool respawned;

		protected PlayerMovement playerMovement;
		protected PlayerAim playerAim;
		private bool alive = true;
		private int clip;

		public virtual void Start ()
		{
			playerMovement = GetComponent<PlayerMovement> ();
			playerAim = GetComponent<PlayerAim> ();
			playerMovement.Init (this, controllerId);
			// The bullet count at Start, restored on each respawn.
			clip = playerAim.bullets;
			GetComponent<SpriteRenderer> ().color = playerColor;
		}

		public bool IsAlive ()
		{
			return alive;
		}

		public bool IsHoldingFlag ()
		{
			return flag != null;
		}

		public void PlayerHit (bool self)
		{
			alive = false;
			respawned = true;
			GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			if (IsHoldingFlag ()) {
				flag.Drop ();
			}
			GetComponent<NetworkView> ().RPC ("StartRespawn", RPCMode.All);
		}

		//Killing a teammate counts against the killer
		public void PlayerKill (int victimTeamId)
		{
			// A player on team 0 gains a point on every kill.
			if (teamId != 0 && victimTeamId == teamId) {
				score--;
			} else {
				score++;
			}
		}

		[RPC]
		protected virtual void StartRespawn ()
		{
			StartCoroutine (Respawn ());
		}

		IEnumerator Respawn ()
		{
			yield return new WaitForSeconds (2.0f);
			// The spawn point is picked by id: id 5 with four points takes index 1.
			transform.position = spawnPoints [playerId % spawnPoints.Length].position;
			playerAim.bullets = clip;
			alive = true;
			yield return new WaitForSeconds (1.0f);
			respawned = false;
		}
}
