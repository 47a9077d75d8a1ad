// The player: does the engine's part in place of Unity. It starts the Menu scene, then reads
// commands, one a line, in place of the touch screen, the tilt sensor and the back key.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	
	public static int Main(string[] args) {
		Start(args);
		string line;
		while(!Application.hasQuit && (line = Console.ReadLine()) != null)
			Do(line);
		Application.Quit();
		return 0;
	}
	
	// [--debug] [--data DIR]
	public static void Start(string[] args) {
		Engine.Reset();
		int data = Array.IndexOf(args, "--data");
		Application.persistentDataPath = data >= 0 ? args[data + 1] : Environment.CurrentDirectory;
		Scenes.debug = Array.IndexOf(args, "--debug") >= 0;
		Scenes.Register();
		Engine.LoadScene(0, true);
	}
	
	public static void Do(string line) {
		string[] words = line.Trim().Split(' ');
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch(words[0]) {
			case "": break;
			case "tap": Tap(rest); break;
			case "tilt": Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), Number(words[3])); break;
			case "key" when rest == "escape":
				Input.keyUp = KeyCode.Escape;
				Frames(1);
				Input.keyUp = KeyCode.None;
				break;
			case "wait": Frames(int.Parse(words[1])); break;
			case "look": Look(); break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("commands: tap NAME, tilt X Y Z, key escape, wait N, look, quit"); break;
		}
	}
	
	static float Number(string word) {
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
	
	static void Frames(int count) {
		for(int i = 0; i < count && !Application.hasQuit; i++)
			Engine.Frame();
	}
	
	// A touch that begins on one frame and ends on the next, at the object's point on the screen.
	static void Tap(string name) {
		GameObject target = Engine.objects.Find(go => go.activeInHierarchy && (go.name == name || (go.GetComponent<TextMesh>() != null && go.GetComponent<TextMesh>().text == name)));
		if(target == null) {
			Console.WriteLine("nothing called " + name);
			return;
		}
		Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
		Touch touch = new Touch();
		touch.position = new Vector2(point.x, point.y);
		foreach(TouchPhase phase in new TouchPhase[] { TouchPhase.Began, TouchPhase.Ended }) {
			touch.phase = phase;
			Input.touches = new Touch[] { touch };
			Frames(1);
		}
		Input.touches = new Touch[0];
	}
	
	// The screen: the scene, each active object that shows something, the GUI labels drawn.
	static void Look() {
		Console.WriteLine("screen of " + Application.loadedLevelName + ":");
		foreach(GameObject go in Engine.objects) {
			if(!go.activeInHierarchy) continue;
			TextMesh text = go.GetComponent<TextMesh>();
			Renderer renderer = go.renderer;
			GUITexture texture = go.guiTexture;
			string shown = null;
			if(text != null) shown = "\"" + text.text.Replace("\n", " / ") + "\" " + text.color;
			else if(renderer is SpriteRenderer && renderer.enabled) shown = ((SpriteRenderer)renderer).color.ToString();
			else if(renderer != null && renderer.enabled) shown = renderer.material.color.ToString();
			else if(texture != null && texture.enabled) shown = "fader " + texture.color;
			else if(go.camera != null) shown = "background " + go.camera.backgroundColor;
			if(shown != null)
				Console.WriteLine("  " + go.name + " " + go.transform.position + " " + shown + (go.transform.lossyScale.magnitude < 1.7f ? " scale " + go.transform.lossyScale : ""));
		}
		foreach(string label in Engine.guiLabels)
			Console.WriteLine("  label: " + label);
	}
}
