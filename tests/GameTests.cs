/*
 * xUnit tests that drive the game through the stub engine. Each test builds a scene with Scene,
 * BotTestScene or Engine.Clear, adds players, bullets or components, advances frames with
 * Engine.Run, and then checks positions, scores, bullets, messages and settings. Scene, Spawn and
 * Fire set up the common pieces. Input, PlayerPrefs, Application.dataPath and the engine's object
 * lists are static and shared, so the assembly turns off parallel test runs, and a value one test
 * sets can stay set for the next.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// Builds the shared world and clears axes left by an earlier test. If walled is set, it adds a
	/// 0.5 by 6 box on the wall layer, which the first test treats as spanning x from -0.25 to 0.25
	/// and y from -3 to 3. InitGrid comes last, so any wall made here already exists when the grid
	/// is built.
	/// </summary>
	static void Scene (bool walled = false)
	{
		BotTestScene.World ();
		Input.axes.Clear ();
		if (walled) {
			GameObject wall = new GameObject ("Wall", typeof(Collider2D)) { layer = BotTestScene.wallLayer };
			wall.GetComponent<Collider2D> ().size = new Vector2 (0.5f, 6);
		}
		GameObject.Find ("Grid").GetComponent<Grid> ().InitGrid ();
	}

	/// <summary>
	/// Makes a player, or a bot, at (x, y) with the given id and team. The controller is -2 for a
	/// bot and 1 otherwise, and the one spawn point is at (-9, team), so a team 2 player respawns
	/// at (-9, 2).
	/// </summary>
	static Player Spawn (bool bot, int id, int team, float x, float y = 0)
	{
		Player p = ((GameObject)Object.Instantiate (BotTestScene.Player (bot), new Vector3 (x, y, 0), Quaternion.identity)).GetComponent<Player> ();
		p.playerId = id;
		p.teamId = team;
		p.controllerId = bot ? -2 : 1;
		p.spawnPoints = new[] { new GameObject ("Spawn").transform };
		p.spawnPoints [0].position = new Vector3 (-9, team, 0);
		return p;
	}

	/// <summary>
	/// Puts a bullet at (x, y), owned by owner and aimed along (dx, 0).
	/// </summary>
	static Bullet Fire (Player owner, float x, float y, float dx)
	{
		Bullet b = ((GameObject)Object.Instantiate (BotTestScene.Bullet (), new Vector3 (x, y, 0), Quaternion.identity)).GetComponent<Bullet> ();
		b.Create (owner, owner.transform, new Vector2 (dx, 0), b.transform.position);
		return b;
	}

	/// <summary>
	/// A bullet counts as live while the engine still finds it among the Bullet objects.
	/// </summary>
	static bool Live (Bullet b) => Object.FindObjectsOfType (typeof(Bullet)).Contains (b);

	[Fact]
	public void UnitWalksRoundAWallAndTheSearchGivesOnlyTheTurns ()
	{
		Scene (true);
		Unit unit = new GameObject ("Unit", typeof(Unit)).GetComponent<Unit> ();
		unit.transform.position = new Vector3 (-3, 0, 0);
		unit.target = new GameObject ("Target").transform;
		unit.target.position = new Vector3 (3, 0, 0);
		// Each of the 100 frames checks that the unit is not inside the wall's box, so it must go
		// round the wall, not through it.
		for (int i = 0; i < 100; i++) {
			Engine.Run (1);
			Assert.False (Mathf.Abs (unit.transform.position.x) < 0.25f && Mathf.Abs (unit.transform.position.y) < 3);
		}
		Assert.True (Vector3.Distance (unit.transform.position, unit.target.position) < 0.5f);

		// straight and round start null and intoWall starts true, so each assert below fails if
		// its callback never ran.
		Vector3[] straight = null, round = null;
		bool intoWall = true;
		// The row y = -4 lies below the wall, which ends at y = -3, so that path needs a single
		// point. The path along y = 0 must bend round the wall and gives five points. The third
		// target is inside the wall and must report not found.
		PathRequestManager.RequestPath (new Vector3 (-3, -4, 0), new Vector3 (3, -4, 0), (path, found) => straight = path);
		PathRequestManager.RequestPath (new Vector3 (-3, 0, 0), new Vector3 (3, 0, 0), (path, found) => round = path);
		PathRequestManager.RequestPath (new Vector3 (-3, 0, 0), Vector3.zero, (path, found) => intoWall = found);
		Engine.Run (4);
		Assert.Single (straight);
		Assert.Equal (5, round.Length);
		Assert.False (intoWall);
	}

	[Fact]
	public void BotListsThePlayersOfOtherTeamsAsEnemiesAndWalksItsPath ()
	{
		Scene ();
		// The bot (id 0) and player 1 are on team 1, and players 2 and 3 are on team 2. After one
		// frame the bot's enemies are exactly players 2 and 3, in that order.
		Player[] players = { Spawn (true, 0, 1, -2), Spawn (false, 1, 1, -2, 2), Spawn (false, 2, 2, 2), Spawn (false, 3, 2, 2, 2) };
		Engine.Run (1);
		Bot bot = (Bot)players [0];
		Assert.Equal (players.Skip (2), bot.enemies);
		// On team 0 no other player shares the bot's team, so a fresh FindEnemies must list
		// players 1 to 3 and never the bot itself. The list is cleared first, so the result shows
		// only what this call adds.
		bot.teamId = 0;
		bot.enemies.Clear ();
		bot.FindEnemies ();
		Assert.Equal (players.Skip (1), bot.enemies);
		// After 100 frames the bot must be more than one unit from its start at (-2, 0).
		Engine.Run (100);
		Assert.True (Vector3.Distance (bot.transform.position, new Vector3 (-2, 0, 0)) > 1);
	}

	[Fact]
	public void BotFiresAtTheClosestEnemyOnlyWithAClearLine ()
	{
		Scene ();
		Player bot = Spawn (true, 0, 1, 0);
		// walkSpeed 0 keeps the bot in place, so only its aim is tested.
		bot.GetComponent<BotMovement> ().walkSpeed = 0;
		// One enemy stands 5 units to the right and one 3 units above; the shot must go to the
		// nearer one.
		Spawn (false, 1, 2, 5);
		Spawn (false, 2, 2, 0, 3);
		// Runs until the first shot drops the bullets below 10, for at most 300 frames.
		for (int i = 0; i < 300 && bot.GetComponent<PlayerAim> ().bullets == 10; i++) {
			Engine.Run (1);
		}
		// A velocity of (0, 4, 0) points straight up at the enemy 3 units away; the stub's ==
		// allows a 1E-05 tolerance.
		Assert.True ((Vector3)((Bullet)Object.FindObjectOfType (typeof(Bullet))).GetComponent<Rigidbody2D> ().velocity == new Vector3 (0, 4, 0));

		// In the second case the wall stands between the bot at x = -2 and the enemy at x = 2, and
		// no bullet may leave in 300 frames.
		Scene (true);
		bot = Spawn (true, 0, 1, -2);
		bot.GetComponent<BotMovement> ().walkSpeed = 0;
		Spawn (false, 1, 2, 2);
		Engine.Run (300);
		Assert.Equal (10, bot.GetComponent<PlayerAim> ().bullets);
	}

	[Fact]
	public void KeyboardPlayerShootsAnEnemyAndWalks ()
	{
		Scene ();
		Player me = Spawn (false, 0, 1, 0), enemy = Spawn (false, 1, 2, 2);
		// Controller 0 is the player this test steers through Input.
		me.controllerId = 0;
		Engine.Run (1);
		// The stub camera's WorldToScreenPoint returns its input, so the mouse at (2, 0) points
		// straight at the enemy.
		Input.mousePosition = new Vector3 (2, 0, 0);
		Input.buttonsDown.Add ("Fire1");
		Engine.Run (50);
		// One shot must do it all: the enemy is dead, the score is 1, one of 10 bullets is spent,
		// a single message line names the killer, and the bullet is gone.
		Assert.False (enemy.IsAlive ());
		Assert.Equal (1, me.score);
		Assert.Equal (9, me.GetComponent<PlayerAim> ().bullets);
		Assert.Contains ("Player 0</color> killed", GameObject.Find ("Messages").GetComponent<Messages> ().lines.Single ());
		Assert.Null (Object.FindObjectOfType (typeof(Bullet)));

		// Horizontal held at 1 for 50 frames must carry the player past x = 1.5.
		Input.axes ["Horizontal"] = 1;
		Engine.Run (50);
		Assert.True (me.transform.position.x > 1.5f);
	}

	[Fact]
	public void BulletKillsItsOwnerMissesTheRespawningAndMeetsBulletsAndWalls ()
	{
		Scene (true);
		// me stands at x = 2 and its own bullet starts at x = 1 heading right, so it runs into its
		// owner.
		Player me = Spawn (false, 0, 1, 2), other = Spawn (false, 1, 2, 5, 5);
		Engine.Run (1);
		Fire (me, 1, 0, 1);
		Engine.Run (20);
		Assert.False (me.IsAlive ());
		// A self kill still writes a kill message, with player 0 on both sides.
		Assert.Contains ("Player 0</color> killed <color=#000000>Player 0", GameObject.Find ("Messages").GetComponent<Messages> ().lines.Single ());

		// passing is other's bullet on the line where me stood; with me respawning, it must
		// neither score nor vanish. left and right start 4 apart on y = 4, heading toward each
		// other, and must remove each other. walled starts at (-1, -2) and runs into the wall,
		// whose box spans y = -3 to 3; it must survive with its sound playing.
		Bullet passing = Fire (other, 1, 0, 1), left = Fire (me, 1, 4, 1), right = Fire (me, 5, 4, -1), walled = Fire (me, -1, -2, 1);
		Engine.Run (40);
		Assert.Equal (0, other.score);
		Assert.True (Live (passing));
		Assert.False (Live (left) || Live (right));
		Assert.True (Live (walled) && walled.GetComponent<AudioSource> ().isPlaying);
	}

	[Fact]
	public void HitPlayerComesBackAtItsSpawnPointHitProofForAWhile ()
	{
		Scene ();
		Player p = Spawn (false, 0, 1, 0);
		Engine.Run (1);
		// Emptying the bullets lets the respawn check show that they are refilled to 10.
		p.GetComponent<PlayerAim> ().bullets = 0;
		p.PlayerHit (false);
		// After 110 frames the player must be back at its spawn point (-9, 1), still marked
		// respawned, with 10 bullets; 50 frames later the mark must be gone.
		Engine.Run (110);
		Assert.True (p.IsAlive () && p.respawned);
		Assert.True (p.transform.position == p.spawnPoints [0].position);
		Assert.Equal (10, p.GetComponent<PlayerAim> ().bullets);
		Engine.Run (50);
		Assert.False (p.respawned);

		// Killing team 1 while on team 1 gives -1. The next two calls bring the score to 1, so
		// both add one, the second with own team and argument both 0.
		p.PlayerKill (1);
		Assert.Equal (-1, p.score);
		p.PlayerKill (2);
		p.teamId = 0;
		p.PlayerKill (0);
		Assert.Equal (1, p.score);
	}

	[Fact]
	public void FlagIsTakenDroppedSentHomeAndCaptured ()
	{
		Scene ();
		Object.Instantiate (BotTestScene.Level (), Vector3.zero, Quaternion.identity);
		GameController game = new GameObject ("GameController", typeof(GameController)).GetComponent<GameController> ();
		Player red = Spawn (false, 0, 1, 0, 4), blue = Spawn (false, 1, 2, 0, -4);
		// flags keeps the order FindObjectsOfType gives. The test uses flags[0] as the flag blue
		// takes and flags[1] as the one red takes.
		Flag[] flags = (Flag[])Object.FindObjectsOfType (typeof(Flag));
		Engine.Run (1);
		// Blue stands on flags[0] for a frame to take it, then moves away; the flag must follow to
		// (-5, -2).
		blue.transform.position = flags [0].transform.position;
		Engine.Run (1);
		blue.transform.position = new Vector3 (-5, -2, 0);
		Engine.Run (2);
		Assert.True (blue.IsHoldingFlag () && flags [0].transform.position == blue.transform.position);
		// Blue is hit while carrying and drops the flag. Red then touches the dropped flag, which
		// puts it back on its base.
		blue.PlayerHit (false);
		Engine.Run (1);
		Assert.True (flags [0].IsFlagDropped () && !blue.IsHoldingFlag ());
		red.transform.position = flags [0].transform.position;
		Engine.Run (2);
		Assert.True (flags [0].FlagOnBase ());

		// Red takes flags[1] and brings it to flags[0], which is on its base. That gives
		// teamScores {1, 0} and sends flags[1] home.
		red.transform.position = flags [1].transform.position;
		Engine.Run (2);
		red.transform.position = flags [0].transform.position;
		Engine.Run (2);
		Assert.Equal (new[] { 1, 0 }, game.teamScores);
		Assert.True (flags [1].FlagOnBase () && !red.IsHoldingFlag ());
	}

	[Fact]
	public void BotTestSceneSpawnsTheTeamsAndPlays ()
	{
		// Build makes the whole scene with its controller; after one frame, seven of the players
		// are bots.
		GameObject controller = BotTestScene.Build ();
		Engine.Run (1);
		Player[] players = (Player[])Object.FindObjectsOfType (typeof(Player));
		Themes themes = GameObject.Find ("Theme").GetComponent<Themes> ();
		Assert.Equal (7, players.Count (p => p is Bot));
		// Each listed player must stand at x = -7 on team 1 and at x = 7 otherwise. It must wear
		// its theme colour, compared as hex, and have an icon named PlayerIcon plus its id.
		foreach (PlayerInfo info in GameObject.Find ("GameData").GetComponent<GameInfo> ().GetPlayerList ()) {
			Player p = players.Single (x => x.playerId == info.playerId);
			Assert.Equal (info.teamId == 1 ? -7 : 7, p.transform.position.x);
			Assert.Equal (Themes.colorToHex (themes.GetPlayerColor (info.colorId)), Themes.colorToHex (p.GetComponent<SpriteRenderer> ().color));
			Assert.NotNull (GameObject.Find ("PlayerIcon" + info.playerId));
		}
		Assert.Equal ("Capture the flag", controller.GetComponent<GameController> ().gameMode);
		// After 500 frames some bot must have come within 6 of the centre, and some player must
		// have fired.
		Engine.Run (500);
		Assert.Contains (players, p => p is Bot && Mathf.Abs (p.transform.position.x) < 6);
		Assert.Contains (players, p => p.GetComponent<PlayerAim> ().bullets < 10);
	}

	[Fact]
	public void ThemesWritesTheDefaultThenReadsTheShownThemeAndHexCarriesAlpha ()
	{
		// A fresh temp folder as dataPath holds no themes.xml, so the first World writes the file
		// that is read below, with background #877E76.
		Application.dataPath = Directory.CreateTempSubdirectory ().FullName;
		BotTestScene.World ();
		Engine.Run (1);
		string path = Application.dataPath + "/themes.xml", xml = File.ReadAllText (path);
		Assert.Equal ("#877E76", Themes.colorToHex (Camera.main.backgroundColor));

		// to adds 8, the length of "</theme>", so the slice is the whole first theme element and
		// the copy goes right after it.
		int from = xml.IndexOf ("<theme "), to = xml.IndexOf ("</theme>") + 8;
		// In the copy, attributes with value "1" become "2", and its background, a team name and a
		// player entry change, so the asserts can tell the copy is the one being read.
		string second = xml.Substring (from, to - from).Replace ("\"1\"", "\"2\"").Replace ("#877E76", "#222222").Replace ("Red", "Green").Replace ("Player8", "Player9");
		// Every theme="1" in the file becomes theme="2", selecting the copy, as the #222222 check
		// shows.
		File.WriteAllText (path, xml.Insert (to, second).Replace ("theme=\"1\"", "theme=\"2\""));
		BotTestScene.World ();
		Engine.Run (1);
		Themes themes = GameObject.Find ("Theme").GetComponent<Themes> ();
		Assert.Equal ("#222222", Themes.colorToHex (Camera.main.backgroundColor));
		Assert.Equal ("Green", themes.GetTeamName (1));
		Assert.Equal ("#FFA960", Themes.colorToHex (themes.GetPlayerColor (7)));
		// Selecting theme 3, which the file lacks, leads back to the #877E76 background.
		File.WriteAllText (path, xml.Replace ("theme=\"1\"", "theme=\"3\""));
		BotTestScene.World ();
		Engine.Run (1);
		Assert.Equal ("#877E76", Themes.colorToHex (Camera.main.backgroundColor));
		// The 0x prefix is accepted, and the last pair, 80, gives alpha 128.
		Assert.Equal (128, ((Color32)Themes.hexToColor ("0xff000080")).a);
	}

	[Fact]
	public void VolumeIsSeededAndAChangedSettingTakesEffect ()
	{
		// Engine.Clear gives an empty scene. With no volume set by this test, sounds start at 1.0
		// and music at 0.25.
		Engine.Clear ();
		AudioSource sounds = new GameObject ("Sounds", typeof(AudioSource), typeof(VolumeManager)).GetComponent<AudioSource> ();
		GameObject musicObject = new GameObject ("Music", typeof(AudioSource), typeof(VolumeManager));
		musicObject.GetComponent<VolumeManager> ().isSound = false;
		Engine.Run (1);
		Assert.Equal (1.0f, sounds.volume);
		Assert.Equal (0.25f, musicObject.GetComponent<AudioSource> ().volume);

		// A stored 40 becomes volume 0.4 once UpdateVolume is called.
		PlayerPrefs.SetInt ("VolumeSounds", 40);
		sounds.GetComponent<VolumeManager> ().UpdateVolume ();
		Assert.Equal (0.4f, sounds.volume);
	}

	[Fact]
	public void DraggingTheHandleSetsTheHueAndTheHueMovesTheHandle ()
	{
		Engine.Clear ();
		GameObject picker = new GameObject ("Picker", typeof(ColorPicker));
		picker.transform.position = new Vector3 (10, 10, 0);
		GameObject handle = new GameObject ("Handle", typeof(ColorHuePicker), typeof(Draggable));
		handle.transform.parent = picker.transform;

		// The mouse is 0.3 right of and 2 above the picker at (10, 10). Dragging sets the hue to
		// 0.3, checked to 4 places, and moves the handle to the mouse's x while its y stays at the
		// picker's 10.
		Input.mousePosition = new Vector3 (10.3f, 12, 0);
		handle.GetComponent<Draggable> ().SendMessage ("OnMouseDrag");
		Assert.Equal (0.3f, picker.GetComponent<ColorPicker> ().color.h, 4);
		Assert.True (handle.transform.position == new Vector3 (10.3f, 10, 0));
	}
}
