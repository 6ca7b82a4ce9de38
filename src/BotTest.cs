/*
 * Starts a local test match of bots without a lobby. The machine becomes a server, eight player
 * entries are registered under capture the flag, and StartGame spawns the level, initializes the
 * pathfinding grid, spawns players, broadcasts setup and starts the game mode. All four
 * controllers are read from components on this same GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class BotTest : MonoBehaviour {
		private GameInfo gameInfo;
		private PlayerController playerController;
		private LevelController levelController;
		private GameController gameController;
		private HudController hudController;
		private List<PlayerInfo> players = new List<PlayerInfo>();

		void Start(){
			//Make PC server for testing bots faster
			Network.InitializeServer(8, -1, !Network.HavePublicAddress());

			//CTF mode with 8 bots
			players.Add(new PlayerInfo(0,0,1,0,Network.player));
			players.Add(new PlayerInfo(1,-2,2,4,Network.player));
			players.Add(new PlayerInfo(2,-2,1,1,Network.player));
			players.Add(new PlayerInfo(3,-2,2,5,Network.player));
			players.Add(new PlayerInfo(4,-2,1,2,Network.player));
			players.Add(new PlayerInfo(5,-2,2,6,Network.player));
			players.Add(new PlayerInfo(6,-2,1,3,Network.player));
			players.Add(new PlayerInfo(7,-2,2,7,Network.player));

			gameInfo = GameObject.Find("GameData").GetComponent<GameInfo>();
			gameInfo.SetGameMode("Capture the flag");
			gameInfo.SetPlayerList(players);
			StartGame ();
		}

		private void StartGame(){
			gameInfo = GameObject.Find ("GameData").GetComponent<GameInfo> ();
			playerController = this.gameObject.GetComponent<PlayerController> ();
			levelController = this.gameObject.GetComponent<LevelController> ();
			gameController = this.gameObject.GetComponent<GameController> ();
			hudController = this.gameObject.GetComponent<HudController> ();

			levelController.SpawnLevel (1, gameInfo.GetGameMode ());
			// The grid is built after the level spawns and before players spawn, so each bot's
			// movement Start can read the grid size and request paths.
			GameObject.Find ("Grid").GetComponent<Grid> ().InitGrid ();
			playerController.SetSpawnPoints (levelController.GetSpawnpointsTeam (1), levelController.GetSpawnpointsTeam (2));
			playerController.SpawnPlayers (gameInfo.GetPlayerList ());
			// Sent as AllBuffered, so clients that connect later also receive the Setup call.
			GetComponent<NetworkView>().RPC ("Setup", RPCMode.AllBuffered, gameInfo.GetGameMode ());
			hudController.CreatePlayerIcons(gameInfo.GetPlayerList());
			// The game mode starts last, once players, setup and HUD icons exist.
			gameController.StartGameMode (gameInfo.GetGameMode (), playerController);

		}
}
