/*
 * Sets up a bot player: after the base Start it initializes its movement and aim components as bot
 * variants, then collects the players it will target.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bot : Player {

		public List<Player> enemies;

		private BotAim botAim;
		private BotMovement botMovement;

		public override void Start () {	
			base.Start ();
			playerMovement.Init (this, controllerId);
			botAim = (BotAim)playerAim;
			botMovement = (BotMovement)playerMovement;
			botAim.Init (this);
			botMovement.Init (this);

			FindEnemies ();
		}

		//Get all enemies
		public void FindEnemies(){
			Player[] players = FindObjectsOfType(typeof(Player)) as Player[];
			foreach(Player p in players){
				// A player with team id 0 is an enemy whatever this bot's team; otherwise only
				// players of another team count, and the bot itself is skipped.
				if(p.teamId == 0 || p.teamId != teamId){
					if(p.playerId != playerId){
						enemies.Add (p);
					}
				}
			}
		}		
			
		[RPC]
		protected override void StartRespawn(){
			base.StartRespawn ();
		}
}
