using UnityEngine;
using System.Collections;

public class BotAim : PlayerAim {
		private Bot bot;
		private bool reload = true;
		private bool aimed;
		public LayerMask maskLayers;

		public void Init (Bot b)
		{
			bot = b;
			// reload starts true and this timer runs first, so a bot never fires on its first
			// frame.
			StartCoroutine ("Reload");
		}

		public override void Update ()
		{
			AimOnEnemy ();
			if (bot.IsAlive() && bullets > 0 && !reload && aimed) {
				ShootBullet ();
				StartCoroutine ("Reload");
			}
		}

		public void AimOnEnemy ()
		{
			// Start value doubles as raycast range; with no living enemy, target stays the zero
			// vector and the bot aims at the screen origin.
			float distance = 10000.0f;
			Vector3 target = new Vector3 ();
			foreach (Player enemy in bot.enemies) {
				//Aim for closest enemy
				float enemyDistance = Vector3.Distance (transform.position, enemy.transform.position);
				if (enemy.IsAlive () && distance > enemyDistance) {
					distance = enemyDistance;
					target = Camera.main.WorldToScreenPoint (enemy.transform.position);
				}
			}

			//Get angle between current position and target and aim for it
			Vector3 point = Camera.main.WorldToScreenPoint (body.transform.position);
			pointerDirection = new Vector2 (target.x - point.x, target.y - point.y);
			// Angle is measured from straight up and rounded to whole degrees before syncing.
			angle = Mathf.Round (Mathf.Atan2 (-pointerDirection.x, pointerDirection.y) * Mathf.Rad2Deg);
			sync.SetAngle (angle);
			// Lerp factor is Time.time * 0.01, so it clamps to 1 after 100 seconds and the pointer
			// then snaps.
			pointer.rotation = Quaternion.Lerp (pointer.rotation, Quaternion.AngleAxis (angle, Vector3.forward), Time.time * 0.01f);

			//Check if target is actually visible, this way bot can't shoot through walls to hit target
			if (Physics2D.Raycast (transform.position, pointerDirection, distance, maskLayers).collider == null) {
				aimed = true;
			} else {
				aimed = false;
			}
		}

		//Reload time for bot is random
		private IEnumerator Reload ()
		{
			reload = true;
			// Random pause of 0.5 to 5 seconds between shots.
			yield return new WaitForSeconds (Random.Range (0.5f, 5.0f));
			reload = false;
		}
}
