using UnityEngine;
using System.Collections;
using MySuper;

public class Bullet : MonoBehaviour {
		private Player player;
		private Vector2 direction;
		private float bulletSpeed = 4.0f;

		private void Start ()
		{
			//Set bullet color based on theme
			GetComponent<SpriteRenderer> ().color = GameObject.Find ("Theme").GetComponent<Themes> ().GetBulletColor ();
		}

		//Function to make bullet visible to other players correctly
		public void Create (Player p, Transform body, Vector2 inDirection, Vector3 startPosition)
		{
			player = p;
			// After 0.2 seconds the shooter's body can be hit again, so bounced bullets can kill
			// their owner.
			StartCoroutine (Spawn (body));
			// Set velocity before the RPC so other clients get the real velocity.
			SetDirection (inDirection);
			GetComponent<NetworkView>().RPC("BulletStart",RPCMode.Others, startPosition, GetComponent<Rigidbody2D>().velocity.ToVector3());
			// Resends position and velocity every second, starting after one second.
			InvokeRepeating ("KeepBulletUpdate", 1.0f, 1.0f);
		}

		//Sync bullet to other player
		[RPC]void BulletStart (Vector3 pos, Vector3 vel, NetworkMessageInfo info)
		{
			// Extrapolates over transit time: a velocity of (4,0,0) arriving 0.05 seconds late
			// puts the bullet 0.2 units ahead.
			Vector3 syncVelocity = vel * (float)(Network.time - info.timestamp);
			transform.position = pos + syncVelocity;
			GetComponent<Rigidbody2D> ().velocity = vel;

			//It needs to be layered as otherbullet so it doesn't hit owner's body
			gameObject.layer = LayerMask.NameToLayer ("BulletOther");
		}

		//Update bullet position to other players
		private void KeepBulletUpdate(){
			GetComponent<NetworkView> ().RPC ("BulletUpdate", RPCMode.Others, transform.position, GetComponent<Rigidbody2D> ().velocity.ToVector3());
		}
		[RPC] private void BulletUpdate (Vector3 pos, Vector3 vel, NetworkMessageInfo info)
		{
			Vector3 syncVelocity = vel * (float)(Network.time - info.timestamp);
			float lag = Vector3.Distance (transform.position, pos + syncVelocity);
			// Corrects only drift above 0.1 units, so small differences don't cause jitter.
			if (lag > 0.1f) {
				transform.position = pos + syncVelocity;
				GetComponent<Rigidbody2D> ().velocity = vel;
			}
		}

		void ReflectDirection(Vector2 CollisionNormal)
		{
			//Reflect direction for bullet to get more natural shooting
			GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			// The reflected direction is normalized again in SetDirection, so speed stays at
			// bulletSpeed.
			direction = Vector3.Reflect (direction, CollisionNormal);
			SetDirection (direction);
			GetComponent<AudioSource>().Play();
		}

		void SetDirection(Vector3 inDirection){
			Vector2 newDirection = inDirection.ToVector2 ();
			// Without a Rigidbody2D, neither direction nor velocity changes.
			if (!GetComponent<Rigidbody2D> ()) {
				return;
			}
			direction = newDirection;
			direction.Normalize ();
			GetComponent<Rigidbody2D> ().velocity = direction * bulletSpeed;
		}

		#region Collision
		void OnCollisionEnter2D(Collision2D collision){
			Player p = collision.gameObject.GetComponent<Player> ();
			Bullet b = collision.gameObject.GetComponent<Bullet> ();

			// Only the shooter's instance resolves hits, so each kill and message happens once.
			if (p != null && GetComponent<NetworkView>().isMine) {
				//Dont hit players if they are respawning
				if (!p.respawned) {
					if (player.playerId == p.playerId) {
						//Kill player itself
						p.PlayerHit (true);
						// For a self-kill the player is named as both killer and victim.
						GameObject.Find ("Messages").GetComponent<NetworkView> ().RPC ("CreateMessage", RPCMode.All, p.playerId, p.playerColor, p.playerId, p.playerColor);
					} else {
						//Kill enemy
						player.PlayerKill (p.teamId);
						p.PlayerHit (false);
						GameObject.Find ("Messages").GetComponent<NetworkView> ().RPC ("CreateMessage", RPCMode.All, player.playerId, player.playerColor, p.playerId, p.playerColor);
					}
					//Bullet hits target and is destroyed
					DestroyBullet ();
				}			
			} else if (b != null && GetComponent<NetworkView>().isMine) {
				//Destroy bullets if they hit each other
				DestroyBullet ();
				b.DestroyBullet ();
			} else {
				//Hits something else than player or bullet
				GetComponent<AudioSource>().Play();
			}
		}

		void OnCollisionExit2D(Collision2D collision){
		}
		#endregion

		//Timer so bullet can't hit it's owner
		IEnumerator Spawn (Transform body)
		{
			yield return new WaitForSeconds (.2f);
			Physics2D.IgnoreCollision (body.GetComponent<Collider2D> (), gameObject.GetComponent<Collider2D> (), false);
		}

		//Bullet cannot be destroyed locally and in other clients since it's object synced over network
		[RPC]
		public void DestroyBullet ()
		{
			// Clears buffered RPCs first, so clients joining later don't replay calls for a
			// removed bullet.
			Network.RemoveRPCs (GetComponent<NetworkView>().viewID);
			Network.Destroy (gameObject);
		}
}
