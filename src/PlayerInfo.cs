/*
 * Carries one player's ids, team, colour index and network owner, which PlayerController and
 * HudController read to spawn and draw players.
 */
using UnityEngine;

public class PlayerInfo {
		public int playerId;
		//-2 is a bot, 0 the keyboard player
		public int controllerId;
		public int teamId;
		public int colorId;
		public NetworkPlayer player;

		public PlayerInfo (int playerId, int controllerId, int teamId, int colorId, NetworkPlayer player)
		{
			this.playerId = playerId;
			this.controllerId = controllerId;
			this.teamId = teamId;
			this.colorId = colorId;
			this.player = player;
		}
}
