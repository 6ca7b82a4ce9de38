/*
 * Holds the game mode and two team scores; StartGameMode resets both, and AddScore adds one at
 * index teamId - 1, so only teams 1 and 2 fit.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
		public string gameMode;
		public int[] teamScores = new int[2];

		//Every machine learns the mode
		[RPC]
		void Setup (string mode)
		{
			gameMode = mode;
		}

		public void StartGameMode (string mode, PlayerController playerController)
		{
			gameMode = mode;
			teamScores = new int[2];
		}

		public void AddScore (int teamId)
		{
			teamScores [teamId - 1]++;
		}
}
