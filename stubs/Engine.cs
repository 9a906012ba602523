// Stands in for the Unity engine's player loop (not a copy of it): the scene's objects, the life
// cycle, one frame at a time, coroutines and trigger contacts. The host builds scenes, makes prefabs
// and runs frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		public static string scene;
		static bool building;
		static int frame;
		static double time;
		static List<Routine> routines = new List<Routine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public double until;
		}

		// The old scene's objects are gone before the builder named for the scene makes the new ones.
		public static void Load(string name) {
			foreach (var go in objects) go.destroyed = true;
			objects.Clear();
			routines.Clear();
			touching.Clear();
			scene = name;
			building = true;
			SceneManager.builders[name]();
			building = false;
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null && go.activeSelf) Awake(go);
			Sweep();
			Start(Scripts());
		}

		// Keeps an object out of the scene until Instantiate copies it in.
		public static GameObject Prefab(GameObject go) {
			objects.Remove(go);
			go.inScene = false;
			foreach (var child in go.transform.children) Prefab(child.gameObject);
			return go;
		}

		internal static void Awake(GameObject go) {
			if (building || !go.inScene) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour m && !m.awoken) {
					m.awoken = true;
					Send(m, "Awake");
				}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Awake(child.gameObject);
		}

		public static void Frame(float dt) {
			frame++;
			Time.deltaTime = dt * Time.timeScale;
			time += Time.deltaTime;
			var scripts = Scripts();
			Start(scripts);
			Contacts();
			foreach (var m in scripts)
				if (Live(m)) Send(m, "Update");
			foreach (var r in routines.ToArray())
				if (!r.owner) routines.Remove(r);
				else if (r.frame < frame && time + 1e-4 >= r.until && !Step(r)) routines.Remove(r);
			foreach (var m in scripts)
				if (Live(m)) Send(m, "LateUpdate");
			Sweep();
			if (SceneManager.requested != null) {
				var name = SceneManager.requested;
				SceneManager.requested = null;
				Load(name);
			}
			Input.EndFrame();
		}

		static List<MonoBehaviour> Scripts() {
			return objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
		}

		// Once, before a script's first Update.
		static void Start(List<MonoBehaviour> scripts) {
			foreach (var m in scripts)
				if (Live(m) && !m.started) {
					m.started = true;
					Send(m, "Start");
				}
		}

		static bool Live(MonoBehaviour m) {
			return m.enabled && m.awoken && !m.gone && !m.gameObject.doomed && m.gameObject.activeInHierarchy;
		}

		static void Sweep() {
			foreach (var go in objects.Where(go => go.doomed).ToList()) Remove(go);
		}

		static void Remove(GameObject go) {
			go.destroyed = true;
			objects.Remove(go);
			foreach (var child in go.transform.children) Remove(child.gameObject);
		}

		static void Send(MonoBehaviour m, string message, params object[] args) {
			var key = (m.GetType(), message);
			if (!messages.TryGetValue(key, out var method))
				messages[key] = method = m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(m, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		// Runs to the first yield at once; null waits a frame, WaitForSeconds waits scaled time.
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			var r = new Routine { owner = owner, body = body };
			if (Step(r)) routines.Add(r);
		}

		static bool Step(Routine r) {
			if (!r.body.MoveNext()) return false;
			r.frame = frame;
			r.until = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
			return true;
		}

		internal static List<Collider> Colliders() {
			return objects.Where(go => go.activeInHierarchy && !go.doomed)
				.SelectMany(go => go.components).OfType<Collider>().Where(c => c.enabled).ToList();
		}

		// OnTriggerEnter on the first frame that an enabled trigger overlaps another enabled collider.
		static void Contacts() {
			var colliders = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var a in colliders.Where(c => c.isTrigger))
				foreach (var b in colliders)
					if (a != b && !now.Contains((b, a)) && a.Overlaps(b)) {
						now.Add((a, b));
						if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
						foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter", b);
						foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter", a);
					}
			touching = now;
		}
	}
}
