// Stands in for the Unity engine (not a copy of it): time, input, saved settings, the application,
// the cursor, animators, renderers, scene loading and the attributes that the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape }

	// Keys and mouse buttons by name ("e", "escape", "mouse0"); the host presses, holds and releases them.
	public static class Input {
		static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(), pressed = new HashSet<string>();

		public static bool GetKey(string key) { return held.Contains(key); }
		public static bool GetKeyDown(string key) { return down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString().ToLower()); }
		public static bool GetMouseButton(int button) { return held.Contains("mouse" + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains("mouse" + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains("mouse" + button); }

		public static void Hold(string key) {
			held.Add(key);
			down.Add(key);
		}

		// Down for one frame, up the next.
		public static void Press(string key) {
			Hold(key);
			pressed.Add(key);
		}

		public static void Release(string key) {
			held.Remove(key);
			up.Add(key);
		}

		internal static void EndFrame() {
			down.Clear();
			up.Clear();
			foreach (var key in pressed) Release(key);
			pressed.Clear();
		}
	}

	// Kept in memory for the program's run.
	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Application {
		public static bool quitRequested;

		public static void Quit() { quitRequested = true; }
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor {
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public class Animator : Behaviour {
		Dictionary<int, object> parameters = new Dictionary<int, object>();

		public static int StringToHash(string name) { return name.GetHashCode(); }

		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(StringToHash(name), out var v) ? (int)v : 0; }
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(StringToHash(name), out var v) && (bool)v; }
	}

	public class MeshRenderer : Component {
		public bool enabled = true;
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class SerializeField : Attribute { }

	public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// The host names a builder for each scene; a load happens at the end of the frame.
		public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string requested;

		public static void LoadScene(string name) { requested = name; }
	}
}
