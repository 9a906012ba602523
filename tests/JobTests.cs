/*
 * Plays the example game end to end. Each test starts from the main menu that Play loads, drives
 * it with text commands (click, slide, key, hold, release, wait), then checks scene objects, saved
 * settings, HUD texts and private fields read by reflection. StartGame moves the width, length and
 * gorgon sliders before it clicks a scene button, so each maze is built from the values just
 * saved. Until polls a condition frame by frame, so timing checks bracket an event between two
 * waits instead of matching one exact moment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

// One test a job, driven through the example's scenes as a player would.
public class JobTests : Play {
	const string Settings = "Menu/Canvas/Settings/";

	[Fact]
	public void MainMenuShowsTheSavedSettings() {
		// With nothing saved, the menu shows defaults of 1 gorgon and a 10 by 10 maze. Saving
		// NumGorgons and reloading shows that the menu reads the saved value into both the label
		// and the slider.
		Assert.Equal(new[] { "1", "10", "10" }, new[] { "Gorgons", "MazeWidth", "MazeLength" }.Select(s => Text(Settings + s + "/Value")));
		PlayerPrefs.SetInt("NumGorgons", 3);
		Engine.Load("Main Menu");
		Assert.Equal("3", Text(Settings + "Gorgons/Value"));
		Assert.Equal(3, Find(Settings + "Gorgons/Slider").GetComponent<Slider>().value);
	}

	[Fact]
	public void MovingASliderSavesItsSettingAndText() {
		// Each slide must store an integer under its PlayerPrefs key and also update the value
		// label beside its slider.
		Run("slide Gorgons 2", "slide MazeWidth 7", "slide MazeLength 4");
		Assert.Equal(new[] { 2, 7, 4 }, new[] { "NumGorgons", "MazeWidth", "MazeLength" }.Select(k => PlayerPrefs.GetInt(k, 0)));
		Assert.Equal(new[] { "2", "7", "4" }, new[] { "Gorgons", "MazeWidth", "MazeLength" }.Select(s => Text(Settings + s + "/Value")));
	}

	[Fact]
	public void MenuBlastGrowsAtBlastPosEveryBlastSpeed() {
		// The first blast appears within 0.1 seconds at the menu's blastPos with a scale already
		// above zero. A second may appear only between 9.9 and 10.1 seconds, so the two later
		// waits bracket a ten-second period.
		Run("wait 0.1");
		var first = Blasts("Menu").Single();
		Assert.Equal((Vector3)Field(Find("Menu").GetComponent<MainMenu>(), "blastPos"), first.transform.position);
		Assert.True(first.transform.localScale.x > 0);
		Run("wait 9.8");
		Assert.Single(Blasts("Menu"));
		Run("wait 0.2");
		Assert.Equal(2, Blasts("Menu").Count);
	}

	[Fact]
	public void MenuButtonsLoadTheirScenesAndQuitEnds() {
		// Each button is tried from a fresh main menu, because a click leaves the menu scene. The
		// pause menu must also record the scene name it was started in.
		foreach (var (button, scene) in new[] { ("Clear", "clear"), ("Fog", "fog"), ("Dark", "dark") }) {
			Engine.Load("Main Menu");
			Run("click " + button);
			Assert.Equal(scene, Engine.scene);
			Assert.Equal(scene, Field(PauseMenu.instance, "currentScene"));
		}
		Engine.Load("Main Menu");
		Run("click Quit");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void MazeSpawnerBuildsTheSavedSize() {
		// A width of 5 and a length of 4 give 4 rows by 5 columns: 20 floors and 20 roofs, one per
		// cell, and (4+1)×(5+1) = 30 pillars, one per grid corner.
		StartGame("Clear", 5, 4, 1);
		var maze = MazeSpawner.instance;
		Assert.Equal((4, 5), (maze.Rows, maze.Columns));
		var cells = Cells();
		int Count(string name) => Engine.objects.Count(go => go.name == name);
		Assert.Equal((20, 20, 30), (Count("Floor"), Count("Roof"), Count("Pillar")));
		// Each wall flag set on a cell must have its own Wall object, and each cell with loot its
		// own Loot object.
		Assert.Equal(cells.Sum(c => new[] { c.WallRight, c.WallFront, c.WallLeft, c.WallBack }.Count(w => w)), Count("Wall"));
		Assert.Equal(cells.Count(c => c.loot != Loot.Type.None), Engine.objects.Count(go => go.GetComponent<Loot>()));
		// An open side must lead to the adjacent cell in that direction, listed in the order
		// right, front, left, back. GetMazeCell takes the row (y) first, and cells sit 4.2 units
		// apart, with x along world x and y along world z.
		foreach (var c in cells) {
			var open = new List<MazeCell>();
			if (!c.WallRight) open.Add(maze.GetMazeCell(c.y, c.x + 1));
			if (!c.WallFront) open.Add(maze.GetMazeCell(c.y + 1, c.x));
			if (!c.WallLeft) open.Add(maze.GetMazeCell(c.y, c.x - 1));
			if (!c.WallBack) open.Add(maze.GetMazeCell(c.y - 1, c.x));
			Assert.Equal(open, c.neighbours);
			Assert.Equal(new Vector3(c.x * 4.2f, 0, c.y * 4.2f), c.position);
		}
	}

	[Fact]
	public void OnlyGorgonsBelowTheSavedCountStayEachAtItsCorner() {
		StartGame("Clear", 5, 4, 2);
		Assert.Equal(new object[] { 0, 1 }, Gorgon.all.Select(g => Field(g, "id")));
		Assert.DoesNotContain(Engine.objects, go => go.name == "Gorgon 2");
		Assert.Equal(new Vector3(4 * 4.2f, 1, 3 * 4.2f), Gorgon.all[0].transform.position);
		Assert.Equal(new Vector3(0, 1, 3 * 4.2f), Gorgon.all[1].transform.position);
	}

	[Fact]
	public void SearchingWalksCellToCellWithoutTurningStraightBack() {
		StartGame("Clear", 10, 10, 1);
		var gorgon = Gorgon.all[0];
		var walked = new List<MazeCell> { (MazeCell)Field(gorgon, "currentCell") };
		// 600 frames of 0.02 seconds give 12 seconds of searching. Only changes of cell are
		// recorded, so the list is the route taken.
		for (int frame = 0; frame < 600; frame++) {
			Run("wait 0.02");
			var cell = (MazeCell)Field(gorgon, "currentCell");
			if (cell != walked.Last()) walked.Add(cell);
		}
		Assert.True(walked.Count > 4);
		// Each step must go to a neighbour. On leaving a cell that has more than one neighbour,
		// the gorgon never returns straight to the cell before it, so it may turn back only at a
		// dead end.
		for (int i = 1; i < walked.Count; i++) {
			Assert.Contains(walked[i], walked[i - 1].neighbours);
			if (i > 1 && walked[i - 1].neighbours.Count > 1) Assert.NotEqual(walked[i - 2], walked[i]);
		}
	}

	[Fact]
	public void AClapThatReachesAGorgonLeadsItToThePlayer() {
		StartGame("Clear", 4, 3, 1);
		var gorgon = Gorgon.all[0];
		// Key q makes three Major blasts within 0.2 seconds, and 1.5 seconds later the sound has
		// put the gorgon on Alert. Within 12 seconds it must come within 3 units of the player.
		Run("key q", "wait 0.2");
		Assert.Equal(3, Blasts("Major").Count);
		Run("wait 1.5");
		Assert.Equal("Alert", State(gorgon));
		Assert.True(Until(() => ToPlayer(gorgon) < 3, 12));
		// Backing away for 1.2 seconds and clapping again must raise Alert once more. The gorgon
		// then has to fall back to Searching within 3 further seconds.
		Run("hold s", "wait 1.2", "release s", "key q");
		Assert.True(Until(() => State(gorgon) == "Alert", 2));
		Assert.True(Until(() => State(gorgon) == "Searching", 3));
	}

	[Fact]
	public void AGorgonThatSeesThePlayerChasesUntilItLosesSight() {
		// In a 2 by 5 maze the gorgon starts hunting within 4 seconds. It must then close more
		// than 1 unit in half a second, and after the player steps right for 0.8 seconds it has to
		// return to Searching within 3 seconds.
		StartGame("Clear", 2, 5, 1);
		var gorgon = Gorgon.all[0];
		Assert.True(Until(() => State(gorgon) == "Hunt", 4));
		float before = ToPlayer(gorgon);
		Run("wait 0.5");
		Assert.True(ToPlayer(gorgon) < before - 1);
		Run("hold d", "wait 0.8", "release d");
		Assert.True(Until(() => State(gorgon) == "Searching", 3));
	}

	[Fact]
	public void AGorgonWithinThreeUnitsBlastsOnceASecond() {
		StartGame("Dark", 2, 5, 1);
		var gorgon = Gorgon.all[0];
		// The first hit takes health from 100 to 75 within 8 seconds. The next hit must land
		// between 0.8 and 1.2 seconds later, which brackets one blast a second of 25 damage each.
		Assert.True(Until(() => Text("HUD/Health/Value") == "75", 8));
		Assert.Equal("Attack", State(gorgon));
		Assert.True(ToPlayer(gorgon) < 3);
		Run("wait 0.8");
		Assert.Equal("75", Text("HUD/Health/Value"));
		Run("wait 0.4");
		Assert.Equal("50", Text("HUD/Health/Value"));
	}

	[Fact]
	public void HealthAtZeroShowsTheLosePanel() {
		StartGame("Dark", 2, 5, 1);
		// Left standing, the player is worn down to 0 within 10 seconds. The over panel then shows
		// Lose rather than Win, the player's time as its ToString text, and zero coins and kills.
		Assert.True(Until(() => Shown("PauseMenu/Over"), 10));
		Assert.Equal("0", Text("HUD/Health/Value"));
		Assert.True(Shown("PauseMenu/Over/Lose"));
		Assert.False(Shown("PauseMenu/Over/Win"));
		Assert.Equal(Player.instance.time.ToString(), Text("PauseMenu/Over/Time"));
		Assert.Equal(("0", "0"), (Text("PauseMenu/Over/Coins"), Text("PauseMenu/Over/Slain")));
	}

	[Fact]
	public void WalkingIntoLootTakesIt() {
		StartGame("Clear", 5, 3, 1);
		// The loot count is taken before the first frame, because the sword is collected on that
		// frame without any move, so it lies under the player's start. Stepping right then takes a
		// coin, and a further right and forward walk takes the shield, which makes three Loot
		// objects gone.
		int loot = Engine.objects.Count(go => go.GetComponent<Loot>());
		Run("wait 0.02");
		Assert.True(Shown("Player/Sword"));
		Assert.True(Shown("HUD/Sword"));
		Run("hold d", "wait 0.8", "release d");
		Assert.Equal("1", Text("HUD/Coins/Value"));
		Assert.False(Shown("HUD/Shield"));
		Run("hold d", "wait 0.8", "release d", "hold w", "wait 1.6", "release w");
		Assert.True(Shown("HUD/Shield"));
		Assert.Equal(loot - 3, Engine.objects.Count(go => go.GetComponent<Loot>()));
	}

	[Fact]
	public void TheSwordSwingsHurtsAndKills() {
		StartGame("Dark", 2, 5, 1);
		var gorgon = Gorgon.all[0];
		var reach = Find("Player/Sword").GetComponent<BoxCollider>();
		Assert.True(Until(() => State(gorgon) == "Attack", 8));
		// One click swings: 0.1 seconds later the reach box is on and the gorgon is left with 25
		// health. It is off by 0.4 seconds, and a click at 0.4 seconds does not swing, while one
		// at 1.1 seconds does and kills the gorgon. The kill plays emote 10, sets killCount to 1
		// and removes the gorgon from Gorgon.all.
		Run("key mouse0", "wait 0.1");
		Assert.True(reach.enabled);
		Assert.Equal(25, Field(gorgon, "curHealth"));
		Run("wait 0.3");
		Assert.False(reach.enabled);
		Run("key mouse0", "wait 0.1");
		Assert.False(reach.enabled);
		Run("wait 0.6", "key mouse0", "wait 0.1");
		Assert.Equal(10, gorgon.GetComponentInChildren<Animator>().GetInteger("emote"));
		Assert.Equal(1, Player.instance.killCount);
		Assert.DoesNotContain(gorgon, Gorgon.all);
	}

	[Fact]
	public void TheShieldRaisedHidesTheSwordAndBlocks() {
		StartGame("Clear", 2, 5, 1);
		// In the 2 by 5 maze a short step right collects the shield. Raised, it replaces the sword
		// and blocks the whole 25 damage, so health stays at 100.
		Run("hold d", "wait 0.8", "release d");
		Assert.True(Shown("HUD/Shield"));
		Run("hold mouse1");
		Assert.True(Shown("Player/Shield"));
		Assert.False(Shown("Player/Sword"));
		Player.instance.TakeDamage(25);
		Assert.Equal("100", Text("HUD/Health/Value"));
		Run("release mouse1");
		Assert.False(Shown("Player/Shield"));
		Assert.True(Shown("Player/Sword"));
	}

	[Fact]
	public void TheLastGorgonsDeathWinsAndEachDeathCountsOnce() {
		StartGame("Clear", 2, 5, 2);
		var first = Gorgon.all[0];
		// The first gorgon is already dead after 50 damage, since the same amount kills the
		// second. The later blow and the direct Die call must not count a second kill or end the
		// game while a gorgon remains.
		first.TakeDamage(50);
		first.TakeDamage(25);
		first.Die();
		Assert.Equal(1, Player.instance.killCount);
		Assert.False(Shown("PauseMenu/Over"));
		// Index 0 is now the second gorgon, because the first was removed from Gorgon.all. Its
		// death is the last one, so the game shows Win with 2 slain.
		Gorgon.all[0].TakeDamage(50);
		Assert.True(Shown("PauseMenu/Over/Win"));
		Assert.False(Shown("PauseMenu/Over/Lose"));
		Assert.Equal("2", Text("PauseMenu/Over/Slain"));
	}

	[Fact]
	public void EscapePausesAndEscapeOrResumeResumes() {
		StartGame("Dark", 10, 10, 1);
		var gorgon = Gorgon.all[0];
		// Escape pauses: time scale drops to 0, the first-person controller is disabled and the
		// cursor is unlocked and shown, so a second of waiting must not move the gorgon. Escape
		// again or Resume undoes all of this, and once the player is dead Escape no longer opens
		// the pause panel.
		Run("key escape");
		Assert.True(Shown("PauseMenu/Pause"));
		Assert.Equal(0, Time.timeScale);
		Assert.False(Player.instance.GetComponent<FirstPersonController>().enabled);
		Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
		var held = gorgon.transform.position;
		Run("wait 1");
		Assert.Equal(held, gorgon.transform.position);
		Run("key escape");
		Assert.False(Shown("PauseMenu/Pause"));
		Assert.Equal((1f, CursorLockMode.Locked), (Time.timeScale, Cursor.lockState));
		Run("key escape", "click Resume");
		Assert.False(Shown("PauseMenu/Pause"));
		Assert.True(Player.instance.GetComponent<FirstPersonController>().enabled);
		Player.instance.TakeDamage(100);
		Run("key escape");
		Assert.False(Shown("PauseMenu/Pause"));
	}

	[Fact]
	public void PanelsRestartGoToTheMainMenuAndQuit() {
		StartGame("Fog", 4, 3, 1);
		// Restart reloads the same fog scene at normal time with one gorgon. From the over panel,
		// Main Menu restores time scale 1, and the still-saved count of 1 gives Dark a single
		// gorgon whose death shows Win. Quit works from that panel too.
		Run("key escape", "click Restart");
		Assert.Equal("fog", Engine.scene);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Gorgon.all.Single());
		Player.instance.TakeDamage(100);
		Run("click Main Menu");
		Assert.Equal(("Main Menu", 1f), (Engine.scene, Time.timeScale));
		Run("click Dark");
		Gorgon.all.Single().TakeDamage(50);
		Assert.True(Shown("PauseMenu/Over/Win"));
		Run("click Quit");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void NpcEmoteIsResetThenSetAFrameLater() {
		// A one-off scene builder. The animator's emote starts at 7 so the test can see it cleared
		// to 0 on load and then set to the NPC's 4 one frame later.
		SceneManager.builders["npc"] = () => {
			var npc = new GameObject("NPC");
			npc.AddComponent<NPC_AI>().emote = 4;
			var model = new GameObject("Model");
			model.transform.parent = npc.transform;
			model.AddComponent<Animator>().SetInteger("emote", 7);
		};
		Engine.Load("npc");
		var anim = Find("NPC/Model").GetComponent<Animator>();
		Assert.Equal(0, anim.GetInteger("emote"));
		Run("wait 0.02");
		Assert.Equal(4, anim.GetInteger("emote"));
	}

	[Fact]
	public void OneToolOfASetIsActive() {
		ToolSet set = null;
		var events = new List<string>();
		SceneManager.builders["tools"] = () => {
			set = new GameObject("Tools").AddComponent<ToolSet>();
			set.defaultTool = MakeTool("Pen", set, events, false);
			MakeTool("Brush", set, events, false);
			MakeTool("Eraser", set, events, true);
			set.PreChange.AddListener(() => events.Add("pre"));
			set.OnChanged.AddListener(() => events.Add("changed"));
		};
		Engine.Load("tools");
		Tool pen = set.defaultTool, brush = Find("Brush").GetComponent<Tool>(), eraser = Find("Eraser").GetComponent<Tool>();
		// The active tool's button is not interactable, and the tool shows sub rather than
		// antiSub.
		Assert.Equal(pen, set.Active);
		Assert.False(pen.GetComponent<Button>().interactable);
		Assert.True(pen.sub.activeSelf);
		Assert.False(pen.antiSub.activeSelf);
		// Clearing drops the events raised while the scene loaded, so only the switch to Brush is
		// compared. A switch fires PreChange, the old tool's OnDeActivated, OnChanged and then the
		// new tool's OnActivated, in that order.
		events.Clear();
		Run("click Brush");
		Assert.Equal(brush, set.Active);
		Assert.Equal(new[] { "pre", "Pen off", "changed", "Brush on" }, events);
		Assert.True(pen.GetComponent<Button>().interactable);
		Assert.False(pen.sub.activeSelf);
		Assert.True(pen.antiSub.activeSelf);
		// Eraser is a toggle tool: turning it on makes it active, and turning it off falls back to
		// the default Pen, not to the Brush that was active before.
		eraser.GetComponent<Toggle>().isOn = true;
		Assert.Equal(eraser, set.Active);
		Assert.True(eraser.sub.activeSelf);
		eraser.GetComponent<Toggle>().isOn = false;
		Assert.Equal(pen, set.Active);
		Assert.True(pen.sub.activeSelf);
		Assert.False(eraser.sub.activeSelf);
		Run("click Brush");
		// Reset makes Pen active again and Brush's button interactable. Clear leaves no tool
		// active.
		set.Reset();
		Assert.Equal(pen, set.Active);
		Assert.True(brush.GetComponent<Button>().interactable);
		set.Clear();
		Assert.Null(set.Active);
		Assert.True(pen.GetComponent<Button>().interactable);
	}

	/// <summary>
	/// Builds one tool with its own sub and antiSub objects and listeners that log the tool's name
	/// with on or off. A toggle tool calls Toggle on each change of its Toggle, ignoring the new
	/// value, while the other tools activate on a click.
	/// </summary>
	static Tool MakeTool(string name, ToolSet set, List<string> events, bool toggle) {
		var go = new GameObject(name);
		var tool = go.AddComponent<Tool>();
		tool.set = set;
		tool.sub = new GameObject(name + " sub");
		tool.antiSub = new GameObject(name + " antiSub");
		tool.OnActivated.AddListener(() => events.Add(name + " on"));
		tool.OnDeActivated.AddListener(() => events.Add(name + " off"));
		if (toggle) go.AddComponent<Toggle>().onValueChanged.AddListener(on => tool.Toggle());
		else go.AddComponent<Button>().onClick.AddListener(tool.Activate);
		return tool;
	}
}
