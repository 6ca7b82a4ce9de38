/*
 * Aims and fires for the keyboard player: each frame, while it is alive, it turns the pointer
 * toward the mouse, sends the angle to other machines through PlayerSync, and on Fire1 spawns a
 * bullet while any remain.
 */
using UnityEngine;

public class PlayerAim : MonoBehaviour {
		public int bullets = 10;
		public Transform body;
		public Transform pointer;
		public GameObject bullet;

		protected Vector2 pointerDirection;
		protected float angle;
		protected PlayerSync sync;
		private Player player;

		void Start ()
		{
			player = GetComponent<Player> ();
			sync = GetComponent<PlayerSync> ();
		}

		//Keyboard player aims at the mouse and fires
		public virtual void Update ()
		{
			if (player.controllerId == 0 && player.IsAlive ()) {
				pointerDirection = Input.mousePosition - Camera.main.WorldToScreenPoint (body.position);
				// The angle runs counter-clockwise from straight up: the mouse above gives 0, and
				// to the right gives -90.
				angle = Mathf.Atan2 (-pointerDirection.x, pointerDirection.y) * Mathf.Rad2Deg;
				sync.SetAngle (angle);
				pointer.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
				if (Input.GetButtonDown ("Fire1") && bullets > 0) {
					ShootBullet ();
				}
			}
		}

		protected void ShootBullet ()
		{
			GameObject b = (GameObject)Network.Instantiate (bullet, body.position, Quaternion.identity, 0);
			// The bullet and its shooter's collider never collide.
			Physics2D.IgnoreCollision (b.GetComponent<Collider2D> (), body.GetComponent<Collider2D> (), true);
			b.GetComponent<Bullet> ().Create (player, body, pointerDirection, body.position);
			bullets--;
		}
}
