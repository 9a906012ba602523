/*
 * Plays the host's part: loads "Main Menu", then reads one command a line and runs frames of a
 * fixed step, until the game quits or the input ends.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public const float Step = 0.02f;

	public static void Main() {
		Scenes.Register();
		Engine.Load("Main Menu");
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			Console.Write(Run(line));
	}

	// wait SECONDS, key K, hold K, release K, click NAME, slide NAME VALUE, look
	public static string Run(string line) {
		var words = line.Trim().Split(' ', 2);
		var arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "":
			return "";
		case "look":
			return Scenes.Look();
		case "wait":
			for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Step); i > 0 && !Application.quitRequested; i--)
				Engine.Frame(Step);
			return "";
		case "key":
			Input.Press(arg);
			break;
		case "hold":
			Input.Hold(arg);
			break;
		case "release":
			Input.Release(arg);
			break;
		case "click":
			var button = Find<Button>(arg);
			if (button == null) return "no button " + arg + "\n";
			if (button.interactable) button.onClick.Invoke();
			break;
		case "slide":
			int space = arg.LastIndexOf(' ');
			var slider = Find<Slider>(arg.Substring(0, Math.Max(space, 0)));
			if (slider == null) return "no slider " + arg + "\n";
			slider.value = float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture);
			break;
		default:
			return "unknown command " + words[0] + "\n";
		}
		Engine.Frame(Step);
		return "";
	}

	// The first visible object of that name that holds a T.
	static T Find<T>(string name) where T : Component {
		return Engine.objects.Where(go => go.name == name && go.activeInHierarchy)
			.Select(go => go.transform.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
	}
}
