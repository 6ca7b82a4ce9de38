/*
 * Runs one team's flag: it takes its start position as home and follows any carrier each frame. A
 * living player who touches it while nobody carries it either takes it (an enemy), returns it home
 * (a teammate, when it lies dropped) or, while holding the enemy flag and this one is on base,
 * scores for this team.
 */
using UnityEngine;

public class Flag : MonoBehaviour {
		public int teamId;

		private Player carrier;
		private Vector3 home;

		void Start ()
		{
			home = transform.position;
		}

		void Update ()
		{
			if (carrier != null) {
				transform.position = carrier.transform.position;
			}
		}

		public bool FlagOnBase ()
		{
			return carrier == null && transform.position == home;
		}

		public bool IsFlagDropped ()
		{
			return carrier == null && transform.position != home;
		}

		void OnTriggerEnter2D (Collider2D other)
		{
			Player p = other.GetComponent<Player> ();
			if (p == null || !p.IsAlive () || carrier != null) {
				return;
			}
			if (p.teamId != teamId) {
				//Enemy takes the flag
				carrier = p;
				p.flag = this;
			} else if (IsFlagDropped ()) {
				transform.position = home;
			} else if (p.IsHoldingFlag ()) {
				//Carrier brings enemy flag to own flag on base and scores
				Flag captured = p.flag;
				captured.Drop ();
				captured.transform.position = captured.home;
				((GameController)FindObjectOfType (typeof(GameController))).AddScore (teamId);
			}
		}

		//Flag stays where its carrier is
		public void Drop ()
		{
			// Needs a carrier; with none, this line throws a NullReferenceException.
			carrier.flag = null;
			carrier = null;
		}
}
