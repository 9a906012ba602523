using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scenes share the engine stand-in's static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as the program does: nothing saved, the main menu loaded; then it types commands.
public abstract class Play {
	protected Play() {
		PlayerPrefs.DeleteAll();
		Gorgon.all = null;
		Time.timeScale = 1;
		Application.quitRequested = false;
		Scenes.Register();
		Engine.Load("Main Menu");
	}

	protected static void Run(params string[] commands) {
		foreach (var command in commands) Program.Run(command);
	}

	protected static void StartGame(string button, int width, int length, int gorgons) {
		Run("slide MazeWidth " + width, "slide MazeLength " + length, "slide Gorgons " + gorgons, "click " + button);
	}

	// Runs frames until done holds, for at most the given seconds.
	protected static bool Until(Func<bool> done, float seconds) {
		for (float t = 0; t < seconds && !done(); t += Program.Step) Run("wait 0.02");
		return done();
	}

	protected static GameObject Find(string path) {
		var names = path.Split('/');
		var found = Engine.objects.First(go => go.name == names[0] && go.transform.parent == null).transform;
		foreach (var name in names.Skip(1)) found = found.FindChild(name);
		return found.gameObject;
	}

	protected static string Text(string path) { return Find(path).GetComponent<Text>().text; }
	protected static bool Shown(string path) { return Find(path).activeInHierarchy; }

	protected static object Field(object owner, string name) {
		return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
	}

	protected static void SetField(object owner, string name, object value) {
		owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(owner, value);
	}

	protected static string State(Gorgon gorgon) { return Field(gorgon, "state").ToString(); }

	protected static float ToPlayer(Gorgon gorgon) {
		return Vector3.Distance(gorgon.transform.position, Player.instance.transform.position);
	}

	protected static List<GameObject> Blasts(string name) {
		return Engine.objects.Where(go => go.name == name && go.activeInHierarchy && go.GetComponent<SoundBlast>()).ToList();
	}

	protected static List<MazeCell> Cells() {
		var maze = MazeSpawner.instance;
		return Enumerable.Range(0, maze.Rows * maze.Columns).Select(i => maze.GetMazeCell(i / maze.Columns, i % maze.Columns)).ToList();
	}

	// The cells from start to the cell nearest the player, by breadth-first search over the neighbours.
	protected static List<MazeCell> ShortestPath(MazeCell start) {
		var p = Player.instance.transform.position;
		var goal = Cells().OrderBy(c => Vector3.Distance(c.position, p)).First();
		var from = new Dictionary<MazeCell, MazeCell> { { start, null } };
		var queue = new Queue<MazeCell>(new[] { start });
		while (queue.Count > 0) {
			var cell = queue.Dequeue();
			foreach (var n in cell.neighbours)
				if (from.TryAdd(n, cell)) queue.Enqueue(n);
		}
		var path = new List<MazeCell>();
		for (var c = goal; c != null; c = from[c]) path.Insert(0, c);
		return path;
	}
}
