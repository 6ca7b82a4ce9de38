/*
 * Builds a kill line with each player's name wrapped in a colour tag from Themes.colorToHex, and
 * keeps at most maxLines of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Messages : MonoBehaviour {
		public int maxLines = 5;
		public List<string> lines;

		//Kill feed, oldest line goes when it's full
		[RPC]
		void CreateMessage (int killerId, Color killerColor, int victimId, Color victimColor)
		{
			lines.Add ("<color=" + Themes.colorToHex (killerColor) + ">Player " + killerId + "</color> killed <color=" + Themes.colorToHex (victimColor) + ">Player " + victimId + "</color>");
			if (lines.Count > maxLines) {
				lines.RemoveAt (0);
			}
		}
}
