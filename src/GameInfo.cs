/*
 * Stores the chosen game mode and player list; the list is kept by reference, not copied, so later
 * changes to it show through.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameInfo : MonoBehaviour {
		private string gameMode;
		private List<PlayerInfo> playerList;

		public void SetGameMode (string mode)
		{
			gameMode = mode;
		}

		public string GetGameMode ()
		{
			return gameMode;
		}

		public void SetPlayerList (List<PlayerInfo> players)
		{
			playerList = players;
		}

		public List<PlayerInfo> GetPlayerList ()
		{
			return playerList;
		}
}
