// The start: builds what the bot test scene holds, plays the engine's part frame by frame and prints what happens.
using System;
using UnityEngine;

public static class BotTestScene {
	/// <summary>
	/// Walls are put on this layer, and the grid's unwalkable mask and the bots' maskLayers both
	/// take the bit 1 &lt;&lt; wallLayer, so wall colliders are what mark grid nodes unwalkable.
	/// </summary>
	public static int wallLayer = LayerMask.NameToLayer ("Wall");

	public static GameObject Build ()
	{
		// World clears the engine, so it must come first; run after the controller is made, it
		// would drop the controller from the scene.
		World ();
		GameObject controller = new GameObject ("GameController", typeof(NetworkView), typeof(BotTest), typeof(PlayerController), typeof(LevelController), typeof(GameController), typeof(HudController));
		PlayerController players = controller.GetComponent<PlayerController> ();
		// Both player prefabs stay out of the scene, so they never Start or Update;
		// PlayerController clones them, taking botPrefab where controllerId is -2.
		players.playerPrefab = Player (false);
		players.botPrefab = Player (true);
		// SpawnLevel picks levels[levelNumber - 1], so level number 1 selects this one.
		controller.GetComponent<LevelController> ().levels = new[] { Level () };
		return controller;
	}

	public static void World ()
	{
		Engine.Clear ();
		new GameObject ("Main Camera", typeof(Camera));
		new GameObject ("Theme", typeof(Themes));
		new GameObject ("GameData", typeof(GameInfo));
		new GameObject ("Messages", typeof(NetworkView), typeof(Messages));
		Grid grid = new GameObject ("Grid", typeof(Grid), typeof(Pathfinding), typeof(PathRequestManager)).GetComponent<Grid> ();
		// With nodeRadius 0.25 each node is 0.5 across, so InitGrid lays 32 columns and 20 rows,
		// 640 nodes.
		grid.gridWorldSize = new Vector2 (16, 10);
		grid.nodeRadius = 0.25f;
		grid.unwalkableMask = 1 << wallLayer;
	}

	// Walls round a 16 by 10 field and three inside, a flag and four spawn points a team.
	public static GameObject Level ()
	{
		GameObject level = Engine.Prefab ("Level1");
		// Four numbers per wall: centre x, centre y, width, height; the first, (0, -5, 16.5, 0.5),
		// is the bottom edge.
		float[] walls = { 0, -5, 16.5f, 0.5f, 0, 5, 16.5f, 0.5f, -8, 0, 0.5f, 10, 8, 0, 0.5f, 10, -3, 1.5f, 0.5f, 4, 3, -1.5f, 0.5f, 4, 0, 3, 3, 0.5f };
		for (int i = 0; i < walls.Length; i += 4) {
			Part (level, "Wall", walls [i], walls [i + 1], walls [i + 2], walls [i + 3]).layer = wallLayer;
		}
		for (int team = 1; team <= 2; team++) {
			// Flag x is team * 13 - 19.5, which gives -6.5 for team 1 and 6.5 for team 2; because
			// it is named Flag, its box becomes a trigger.
			Part (level, "Flag", team * 13 - 19.5f, 0, 0.5f, 0.5f, typeof(Flag)).GetComponent<Flag> ().teamId = team;
			for (int y = -3; y <= 3; y += 2) {
				// Spawn points sit at x -7 or 7 and y -3, -1, 1, 3; with zero size they get no
				// collider, and LevelController finds them by this name.
				Part (level, "SpawnTeam" + team, team * 14 - 21, y, 0, 0);
			}
		}
		return level;
	}

	public static GameObject Player (bool bot)
	{
		GameObject player = Part (null, bot ? "Bot" : "Player", 0, 0, 0.5f, 0.5f, bot ? typeof(Bot) : typeof(Player), bot ? typeof(BotMovement) : typeof(PlayerMovement), bot ? typeof(BotAim) : typeof(PlayerAim), typeof(PlayerSync), typeof(NetworkView), typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(AudioSource));
		PlayerAim aim = player.GetComponent<PlayerAim> ();
		aim.body = player.transform;
		// The pointer is a child, so cloning the player clones it too and remaps aim.pointer to
		// the new one; the bullet prefab is not a child and stays shared.
		aim.pointer = Part (player, "Pointer", 0, 0, 0, 0).transform;
		aim.bullet = Bullet ();
		if (bot) {
			((BotAim)aim).maskLayers = 1 << wallLayer;
		}
		return player;
	}

	public static GameObject Bullet () => Part (null, "Bullet", 0, 0, 0.1f, 0.1f, typeof(Bullet), typeof(NetworkView), typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(AudioSource));

	// A prefab part, with a box collider where it has a size; a flag's is a trigger.
	private static GameObject Part (GameObject parent, string name, float x, float y, float width, float height, params Type[] components)
	{
		GameObject part = Engine.Prefab (name);
		part.transform.parent = parent?.transform;
		part.transform.position = new Vector3 (x, y, 0);
		foreach (Type type in components) {
			part.AddComponent (type);
		}
		if (width > 0) {
			Collider2D box = part.AddComponent<Collider2D> ();
			box.size = new Vector2 (width, height);
			box.isTrigger = name == "Flag";
		}
		return part;
	}
}

public static class Program {
	public static void Main ()
	{
		BotTestScene.Build ();
		for (int second = 0; second <= 60; second += 5) {
			// A single first frame runs every Start before the first report; after that, 250
			// frames pass between reports.
			Engine.Run (second == 0 ? 1 : 250);
			Console.WriteLine ("-- {0} s", second);
			// Only objects in the scene are searched, so prefabs are skipped; the array has the
			// requested element type, which lets the cast hold.
			foreach (Player p in (Player[])UnityEngine.Object.FindObjectsOfType (typeof(Player))) {
				Console.WriteLine ("Player {0} ({1}, team {2}, colour {3}) at {4}{5}{6}, kills {7}", p.playerId, p is Bot ? "bot" : "keyboard", p.teamId, Themes.colorToHex (p.playerColor), p.transform.position, p.IsAlive () ? "" : ", dead", p.IsHoldingFlag () ? ", holding a flag" : "", p.score);
			}
			foreach (Flag f in (Flag[])UnityEngine.Object.FindObjectsOfType (typeof(Flag))) {
				Console.WriteLine ("Flag of team {0}: {1} at {2}", f.teamId, f.FlagOnBase () ? "on base" : f.IsFlagDropped () ? "dropped" : "carried", f.transform.position);
			}
			foreach (string line in GameObject.Find ("Messages").GetComponent<Messages> ().lines) {
				Console.WriteLine ("Feed: " + line);
			}
			int[] scores = GameObject.Find ("GameController").GetComponent<GameController> ().teamScores;
			Console.WriteLine ("Score: team 1 {0}, team 2 {1}", scores [0], scores [1]);
		}
	}
}
