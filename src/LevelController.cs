using UnityEngine;
using System.Collections.Generic;

public class LevelController : MonoBehaviour {
		public GameObject[] levels;

		private GameObject level;

		//Flags are kept only in capture the flag
		public void SpawnLevel (int levelNumber, string gameMode)
		{
			level = (GameObject)Instantiate (levels [levelNumber - 1], Vector3.zero, Quaternion.identity);
			if (gameMode != "Capture the flag") {
				foreach (Flag f in FindObjectsOfType (typeof(Flag))) {
					Destroy (f.gameObject);
				}
			}
		}

		//Spawn points of a team are named SpawnTeam1 or SpawnTeam2
		public Transform[] GetSpawnpointsTeam (int team)
		{
			List<Transform> points = new List<Transform> ();
			foreach (Transform t in level.transform) {
				if (t.name == "SpawnTeam" + team) {
					points.Add (t);
				}
			}
			return points.ToArray ();
		}
}
