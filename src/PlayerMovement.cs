/*
 * Moves the keyboard player at walkSpeed along the horizontal and vertical axes and plays its
 * AudioSource while moving; Init, called from Player.Start, must come before Update, which reads
 * player.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
		public float walkSpeed = 2.0f;

		protected Vector3 movement;
		protected Player player;
		protected int controllerId;

		public void Init (Player p, int id)
		{
			player = p;
			controllerId = id;
		}

		//Keyboard player moves from input
		public virtual void Update ()
		{
			if (controllerId == 0 && player.IsAlive ()) {
				movement = new Vector3 (Input.GetAxis ("Horizontal"), Input.GetAxis ("Vertical"), 0) * walkSpeed;
				GetComponent<Rigidbody2D> ().velocity = movement;
				if (movement != Vector3.zero) {
					Walk ();
				}
			}
		}

		protected void Walk ()
		{
			GetComponent<AudioSource> ().Play ();
		}
}
