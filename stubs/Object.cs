// Stands in for the Unity engine (not a copy of it): objects, components and transforms, just as
// far as the game's scripts and the example's host part use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		internal virtual bool gone { get { return destroyed; } }

		public static implicit operator bool(Object o) { return o is not null && !o.gone; }

		/// <summary>
		/// Only a GameObject can be copied here; Unity also accepts a component, copying its
		/// object.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			var t = ((GameObject)(Object)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			// The copy keeps the original's name, where Unity appends (Clone).
			var copy = ((GameObject)(Object)original).Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeSelf) Engine.Awake(copy);
			return (T)(Object)copy;
		}

		// The object leaves the scene at the end of the frame.
		public static void Destroy(Object obj) {
			((GameObject)obj).doomed = true;
		}
	}

	public class GameObject : Object {
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool doomed, inScene = true;
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			active = value;
			// Only Awake is sent; Unity also sends OnEnable and OnDisable.
			if (activeInHierarchy) Engine.Awake(this);
		}

		public T GetComponent<T>() where T : class {
			foreach (var c in components)
				if (c is T t) return t;
			return null;
		}

		// Serialized UnityEvent fields are never null once the loader has made the component.
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			return c;
		}

		// A copy of this object, its components (fields copied) and its children.
		internal GameObject Copy(Transform parent) {
			var copy = new GameObject(name) { active = active };
			copy.transform.parent = parent;
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			foreach (var c in components)
				if (!(c is Transform)) copy.components.Add(c.CopyTo(copy));
			foreach (var child in transform.children)
				child.gameObject.Copy(copy.transform);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		internal override bool gone { get { return gameObject.destroyed; } }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : class {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) where T : class {
			return Find<T>(gameObject, includeInactive);
		}

		static T Find<T>(GameObject go, bool includeInactive) where T : class {
			// The starting object is tested by activeSelf, so it is searched even under an
			// inactive parent, which Unity skips.
			if (!includeInactive && !go.activeSelf) return null;
			T found = go.GetComponent<T>();
			foreach (var child in go.transform.children)
				if (found == null) found = Find<T>(child.gameObject, includeInactive);
			return found;
		}

		internal virtual Component CopyTo(GameObject go) {
			var c = (Component)MemberwiseClone();
			c.gameObject = go;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.StartCoroutine(this, routine);
		}

		internal override Component CopyTo(GameObject go) {
			var c = (MonoBehaviour)base.CopyTo(go);
			c.awoken = c.started = false;
			return c;
		}
	}

	public class Transform : Component, IEnumerable {
		Transform _parent;
		internal List<Transform> children = new List<Transform>();
		Vector3 offset; // from the parent, or the world position of a root
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		/// <summary>
		/// The world position adds only the parent's position, ignoring its rotation and scale,
		/// which Unity applies.
		/// </summary>
		public Vector3 position {
			get { return _parent == null ? offset : _parent.position + offset; }
			set { offset = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent {
			get { return _parent; }
			set {
				var world = position;
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform FindChild(string name) {
			return children.Find(c => c.gameObject.name == name);
		}

		public IEnumerator GetEnumerator() {
			return children.GetEnumerator();
		}
	}
}
