/*
 * Gives each listed player a child icon named PlayerIcon plus its id, tinted from the theme; the
 * Theme object must exist, as it is found by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class HudController : MonoBehaviour {

		//An icon a player, in its colour
		public void CreatePlayerIcons (List<PlayerInfo> players)
		{
			Themes themes = GameObject.Find ("Theme").GetComponent<Themes> ();
			foreach (PlayerInfo info in players) {
				GameObject icon = new GameObject ("PlayerIcon" + info.playerId);
				icon.transform.parent = transform;
				icon.AddComponent<SpriteRenderer> ().color = themes.GetPlayerColor (info.colorId);
			}
		}
}
