/*
 * Sends the aim angle to other machines, where SyncAngle turns that player's pointer to match.
 */
using UnityEngine;

public class PlayerSync : MonoBehaviour {

		public void SetAngle (float angle)
		{
			GetComponent<NetworkView> ().RPC ("SyncAngle", RPCMode.Others, angle);
		}

		[RPC]
		void SyncAngle (float angle)
		{
			GetComponent<PlayerAim> ().pointer.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
		}
}
