/*
 * The host's part: builds each scene's objects in code, as the engine's loader would from a scene
 * file, with serialized fields set, placeholder prefabs and buttons and sliders wired to the scripts.
 * Look prints what the screen would show.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Register has to run before the first Engine.Load, which calls the builder stored under the
/// scene's name; no Awake is sent until a builder has finished.
/// </summary>
public static class Scenes {
	public static void Register() {
		SceneManager.builders["Main Menu"] = MainMenuScene;
		// The foreach variable is new on each pass, so each lambda gives GameScene the name it was
		// stored under, which becomes the PauseMenu's currentScene.
		foreach (var name in new[] { "clear", "fog", "dark" })
			SceneManager.builders[name] = () => GameScene(name);
	}

	/// <summary>
	/// Sliders allow 1 to 3 Gorgons and maze sides of 2 to 30; this scene's generator gets only a
	/// Menu-type blast template.
	/// </summary>
	static void MainMenuScene() {
		var root = Make("Menu", null);
		var menu = root.AddComponent<MainMenu>();
		Set(menu, "blastPos", new Vector3(0, 0, 0));
		Set(menu, "blastSpeed", 10f);
		Set(root.AddComponent<SoundBlastGenerator>(), "minorTemplate", Blast("Menu", root, SoundBlast.Type.Menu));
		var canvas = Make("Canvas", root);
		canvas.AddComponent<Canvas>();
		var settings = Make("Settings", canvas);
		Setting(settings, "Gorgons", 1, 3, menu.SetNumGorgons);
		Setting(settings, "MazeWidth", 2, 30, menu.SetMazeWidth);
		Setting(settings, "MazeLength", 2, 30, menu.SetMazeLength);
		Button("Clear", canvas, menu.BeginClear);
		Button("Fog", canvas, menu.BeginFog);
		Button("Dark", canvas, menu.BeginDarkness);
		Button("Quit", canvas, menu.Quit);
	}

	/// <summary>
	/// The three game scenes differ only in the name stored on the PauseMenu; prefabs such as the
	/// Wall take their colliders into every copy.
	/// </summary>
	static void GameScene(string scene) {
		var maze = Make("Maze", null).AddComponent<MazeSpawner>();
		maze.Floor = Engine.Prefab(new GameObject("Floor"));
		maze.Roof = Engine.Prefab(new GameObject("Roof"));
		maze.Pillar = Engine.Prefab(new GameObject("Pillar"));
		maze.Wall = new GameObject("Wall");
		maze.Wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.2f);
		Engine.Prefab(maze.Wall);
		maze.sword = Pickup(Loot.Type.Sword);
		maze.shield = Pickup(Loot.Type.Shield);
		maze.coin = Pickup(Loot.Type.Coin);

		var player = Make("Player", null);
		player.AddComponent<Player>();
		player.AddComponent<CapsuleCollider>();
		player.AddComponent<FirstPersonController>();
		// The sword starts inactive, with its 4 by 2 by 4 trigger reach disabled as well, so it
		// touches nothing.
		var sword = Make("Sword", player, false);
		sword.AddComponent<AttackBox>();
		var reach = sword.AddComponent<BoxCollider>();
		reach.size = new Vector3(4, 2, 4);
		reach.isTrigger = true;
		reach.enabled = false;
		sword.AddComponent<Animator>();
		Make("Shield", player, false);

		var hud = Make("HUD", null);
		hud.AddComponent<Canvas>();
		Label("Value", Make("Coins", hud), "0");
		Label("Value", Make("Health", hud), "100");
		Make("Sword", hud, false);
		Make("Shield", hud, false);
		hud.AddComponent<HUD>();

		var menus = Make("PauseMenu", null);
		menus.AddComponent<Canvas>();
		var pauseMenu = menus.AddComponent<PauseMenu>();
		Set(pauseMenu, "currentScene", scene);
		var pause = Make("Pause", menus, false);
		Button("Resume", pause, pauseMenu.Resume);
		Exits(pause, pauseMenu);
		var over = Make("Over", menus, false);
		Make("Win", over);
		Make("Lose", over);
		Label("Time", over, "");
		Label("Coins", over, "");
		Label("Slain", over, "");
		Exits(over, pauseMenu);

		var blasts = Make("Blasts", null);
		var generator = blasts.AddComponent<SoundBlastGenerator>();
		Set(generator, "minorTemplate", Blast("Minor", blasts, SoundBlast.Type.Minor));
		Set(generator, "majorTemplate", Blast("Major", blasts, SoundBlast.Type.Major));
		Set(generator, "medusaTemplate", Blast("Medusa", blasts, SoundBlast.Type.Medusa));

		// Three gorgon bodies are always built, ids 0 to 2, whatever the Gorgons slider says; each
		// has its Animator on a Model child.
		for (int id = 0; id < 3; id++) {
			var body = Make("Gorgon " + id, null);
			var gorgon = body.AddComponent<Gorgon>();
			Set(gorgon, "id", id);
			Set(gorgon, "maxHealth", 50);
			Set(gorgon, "walkSpeed", 2f);
			Set(gorgon, "alertSpeed", 4f);
			body.AddComponent<ThirdPersonCharacter>();
			body.AddComponent<CapsuleCollider>();
			Make("Model", body).AddComponent<Animator>();
		}
	}

	static GameObject Make(string name, GameObject parent, bool active = true) {
		var go = new GameObject(name);
		go.transform.parent = parent?.transform;
		// The parent is set first so that activeInHierarchy already sees it; while a scene is
		// built, the Awake that SetActive asks for is skipped and Engine.Load sends it later.
		go.SetActive(active);
		return go;
	}

	// A serialized field, private or not, set as the loader sets it.
	static void Set(Component c, string field, object value) {
		// GetField looks only at the runtime type, so a private field of a base class is not
		// found; an unknown name gives null and the call throws.
		c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, value);
	}

	static void Label(string name, GameObject parent, string text) {
		Make(name, parent).AddComponent<Text>().text = text;
	}

	static void Button(string name, GameObject parent, UnityAction click) {
		Make(name, parent).AddComponent<Button>().onClick.AddListener(click);
	}

	static void Setting(GameObject settings, string name, int min, int max, UnityAction changed) {
		var setting = Make(name, settings);
		var slider = Make("Slider", setting).AddComponent<Slider>();
		slider.minValue = min;
		slider.maxValue = max;
		// The slider's new value is not passed to changed.
		slider.onValueChanged.AddListener(value => changed());
		Label("Value", setting, "");
	}

	static void Exits(GameObject panel, PauseMenu menu) {
		Button("Restart", panel, menu.Restart);
		Button("Main Menu", panel, menu.MainMenu);
		Button("Quit", panel, menu.Quit);
	}

	static GameObject Blast(string name, GameObject parent, SoundBlast.Type type) {
		var blast = Make(name, parent, false);
		Set(blast.AddComponent<SoundBlast>(), "type", type);
		blast.AddComponent<MeshRenderer>();
		blast.AddComponent<SphereCollider>().isTrigger = true;
		return blast;
	}

	static GameObject Pickup(Loot.Type type) {
		// Named after its type, such as Coin; the Loot's _type field is set before it becomes a
		// prefab.
		var pickup = new GameObject(type.ToString());
		Set(pickup.AddComponent<Loot>(), "_type", type);
		pickup.AddComponent<BoxCollider>().isTrigger = true;
		return Engine.Prefab(pickup);
	}

	// What the screen would show: the scene, each visible UI object, and the maze from above.
	public static string Look() {
		var screen = new StringBuilder("scene: " + Engine.scene + "\n");
		foreach (var canvas in Engine.objects.Where(go => go.activeInHierarchy && go.GetComponent<Canvas>()).ToList())
			Ui(screen, canvas.transform, "");
		var maze = MazeSpawner.instance;
		if (maze) {
			var marks = new string[maze.Rows, maze.Columns];
			// Objects are placed by position: with a CellSize of 4 and AddGaps on, the step is
			// 4.2, so x 8.3, z 0 rounds to column 2, row 0.
			float step = maze.CellSize + (maze.AddGaps ? .2f : 0);
			foreach (var go in Engine.objects.Where(go => go.activeInHierarchy).ToList()) {
				var mark = go.GetComponent<Player>() ? "P" : go.GetComponent<Loot>() ? Mark(go.GetComponent<Loot>().type) : "";
				// A Gorgon mark replaces any other; one no longer in Gorgon.all shows as X.
				if (go.GetComponent<Gorgon>()) mark = Gorgon.all.Contains(go.GetComponent<Gorgon>()) ? "G" : "X";
				int column = (int)Math.Round(go.transform.position.x / step), row = (int)Math.Round(go.transform.position.z / step);
				// Marks outside the grid are dropped; several in one cell are joined, as in PG.
				if (mark != "" && row >= 0 && row < maze.Rows && column >= 0 && column < maze.Columns) marks[row, column] += mark;
			}
			// Rows run from the highest down, so higher z is nearer the top; above each row go its
			// front walls, beside its marks its left walls, and the last column's right wall ends
			// the line.
			for (int row = maze.Rows - 1; row >= 0; row--) {
				var top = new StringBuilder();
				var middle = new StringBuilder();
				for (int column = 0; column < maze.Columns; column++) {
					var cell = maze.GetMazeCell(row, column);
					top.Append(cell.WallFront ? "+---" : "+   ");
					// Each cell takes exactly three characters: no mark gives three spaces, and
					// PG$$ is cut to PG$.
					middle.Append(cell.WallLeft ? "|" : " ").Append((marks[row, column] ?? "").PadRight(3).Substring(0, 3));
				}
				screen.Append(top).Append("+\n").Append(middle).Append(maze.GetMazeCell(row, maze.Columns - 1).WallRight ? "|\n" : " \n");
			}
			// Back walls are drawn only for row 0; between rows the line shows the lower row's
			// front walls.
			for (int column = 0; column < maze.Columns; column++)
				screen.Append(maze.GetMazeCell(0, column).WallBack ? "+---" : "+   ");
			screen.Append("+\nP player, G Gorgon, X dead Gorgon, S sword, H shield, $ coin\n");
		}
		// A blast is listed only while it is active with its renderer enabled, its x scale
		// standing for its size.
		foreach (var go in Engine.objects.Where(go => go.activeInHierarchy && go.GetComponent<SoundBlast>() && go.GetComponent<MeshRenderer>().enabled))
			screen.Append("blast " + go.name + " at " + go.transform.position + ", size " + go.transform.localScale.x.ToString("0.0") + "\n");
		return screen.ToString();
	}

	static string Mark(Loot.Type type) {
		return type == Loot.Type.Sword ? "S" : type == Loot.Type.Shield ? "H" : "$";
	}

	static void Ui(StringBuilder screen, Transform parent, string indent) {
		// Only activeSelf is checked, as a child is reached only through a parent already shown;
		// each level indents two more spaces, and the canvas itself is not printed.
		foreach (var child in parent.Cast<Transform>().Where(t => t.gameObject.activeSelf)) {
			var go = child.gameObject;
			screen.Append(indent + go.name);
			if (go.GetComponent<Text>()) screen.Append(": " + go.GetComponent<Text>().text);
			if (go.GetComponent<Slider>()) screen.Append(" = " + go.GetComponent<Slider>().value);
			if (go.GetComponent<Button>()) screen.Append(" [button]");
			screen.Append("\n");
			Ui(screen, child, indent + "  ");
		}
	}
}
