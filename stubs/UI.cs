// Stands in for the Unity engine's UI and events (not a copy of them): texts, sliders, buttons,
// toggles, canvases and the events that scenes wire to the scripts' public methods.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T>(T arg);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase {
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (var call in calls.ToArray()) call(); }
	}

	public class UnityEvent<T> : UnityEventBase {
		List<UnityAction<T>> calls = new List<UnityAction<T>>();

		public void AddListener(UnityAction<T> call) { calls.Add(call); }
		public void Invoke(T arg) { foreach (var call in calls.ToArray()) call(arg); }
	}
}

namespace UnityEngine.UI {
	public class Canvas : Behaviour { }

	public class Text : MonoBehaviour {
		public string text = "";
	}

	public class Slider : MonoBehaviour {
		float current;
		public float minValue, maxValue = 1;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();

		// Kept within the range; a new value raises onValueChanged.
		public float value {
			get { return current; }
			set {
				value = Math.Clamp(value, minValue, maxValue);
				if (value == current) return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Button : MonoBehaviour {
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : MonoBehaviour {
		bool on;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn {
			get { return on; }
			set {
				if (value == on) return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
