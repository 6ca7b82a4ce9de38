/*
 * Spawns a networked player or bot for each PlayerInfo at its team's spawn points, which
 * SetSpawnPoints must supply first. It then copies the info's ids, team and theme colour onto the
 * player before its Start, which reads them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {
		public GameObject playerPrefab;
		public GameObject botPrefab;

		private Transform[][] spawnPoints = new Transform[2][];

		public void SetSpawnPoints (Transform[] team1, Transform[] team2)
		{
			spawnPoints [0] = team1;
			spawnPoints [1] = team2;
		}

		//Each player gets the next spawn point of its team
		public void SpawnPlayers (List<PlayerInfo> players)
		{
			Themes themes = GameObject.Find ("Theme").GetComponent<Themes> ();
			int[] spawned = new int[2];
			foreach (PlayerInfo info in players) {
				// Team 2 uses index 1; any other team id uses team 1's points.
				int team = info.teamId == 2 ? 1 : 0;
				Transform[] points = spawnPoints [team];
				GameObject prefab = info.controllerId == -2 ? botPrefab : playerPrefab;
				// Each team's counter wraps: with four points, the team's fifth player reuses the
				// first.
				GameObject go = (GameObject)Network.Instantiate (prefab, points [spawned [team]++ % points.Length].position, Quaternion.identity, 0);
				Player p = go.GetComponent<Player> ();
				p.playerId = info.playerId;
				p.controllerId = info.controllerId;
				p.teamId = info.teamId;
				p.playerColor = themes.GetPlayerColor (info.colorId);
				p.spawnPoints = points;
			}
		}
}
