/*
 * Runs one scene without a player and prints what the player would see. Main resolves the data
 * folder, builds the named scene through Scenes.Build, then hands standard input to Player. Player
 * turns each line into an engine event or a message to a named object. View.Print then dumps the
 * camera, visible renderers, GL lines, labels, sprites, UI roots and saved files. Player.Run
 * always ends with EngineHost.Quit, so the printout shows state after quitting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: example SCENE DATA_DIR &lt; events. Builds the scene, feeds the events it reads, one a
/// line, plays frames, and prints at the end what a player would see.
/// </summary>
public static class Program {
	public static int Main(string[] args) {
		// The scene defaults to "app" when no argument is given.
		string scene = args.Length > 0 ? args[0] : "app";
		// The default "data" and any other relative DATA_DIR are resolved against the current
		// directory before any script reads the path.
		EngineHost.PersistentDataPath = Path.GetFullPath(args.Length > 1 ? args[1] : "data");
		Scenes.Build(scene);
		Player.Run(Console.In);
		View.Print();
		return 0;
	}
}

public static class Player {
	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

	/// <summary>
	/// Stops at quit, at the end of the input, or when the game quits, sending OnApplicationQuit first.
	/// </summary>
	public static void Run(TextReader input) {
		string line;
		// The loop body is empty: it stops on end of input, on a quit event, or as soon as an
		// event makes the game quit.
		while ((line = input.ReadLine()) != null && Apply(line) && !EngineHost.QuitCalled) {}
		// This runs whichever condition ended the loop, including when the game already quit by
		// itself.
		EngineHost.Quit();
	}

	/// <summary>
	/// False for quit.
	/// </summary>
	public static bool Apply(string line) {
		// Only spaces separate words, and runs of them collapse, so "touch  0   10 20" gives four
		// words; tabs are not separators.
		string[] w = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines whose first word starts with # are skipped without being echoed.
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		Console.WriteLine("> " + line.Trim());
		switch (w[0]) {
		case "frames":
			// The count runs down from the given number, so zero or a negative number plays no
			// frame; it stops early once a frame quits the game.
			for (int i = int.Parse(w[1]); i > 0 && !EngineHost.QuitCalled; i--) EngineHost.Frame();
			break;
		case "touch": EngineHost.SetTouch(int.Parse(w[1]), Number(w[2]), Number(w[3])); break;
		case "release": EngineHost.ReleaseTouch(int.Parse(w[1])); break;
		case "mouse": EngineHost.SetMouse(Number(w[1]), Number(w[2])); break;
		// Key names match KeyCode members regardless of case.
		case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
		case "click": Find(w[1]).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); break;
		// The words after the method name become one argument, e.g. "send Panel SetAlpha 0.5"
		// passes the float 0.5; unlike click, a receiver is required.
		case "send": Find(w[1]).SendMessage(w[2], Argument(w.Skip(3).ToArray()), SendMessageOptions.RequireReceiver); break;
		case "level": ApplicationManager.LoadLevel(w[1]); break;
		case "focus": EngineHost.Focus(bool.Parse(w[1])); break;
		case "screen":
			// Without a fourth word the current orientation is kept.
			EngineHost.SetScreen(int.Parse(w[1]), int.Parse(w[2]),
				w.Length > 3 ? (ScreenOrientation)Enum.Parse(typeof(ScreenOrientation), w[3], true) : Screen.orientation);
			break;
		case "quit": return false;
		default: Console.WriteLine("unknown event: " + w[0]); break;
		}
		return true;
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under any system locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, Invariant); }

	/// <summary>
	/// Six numbers make the map a to f of a new transformation; otherwise a number, true or false, or
	/// text.
	/// </summary>
	static object Argument(string[] w) {
		float f;
		if (w.Length == 0) return null;
		// Six words are checked before true, false or a number, so they must all parse as floats:
		// "1 0 0 1 0 0" gives a = 1, d = 1 and the rest 0.
		if (w.Length == 6) {
			Transformation t = new Transformation();
			t.a = Number(w[0]); t.b = Number(w[1]); t.c = Number(w[2]);
			t.d = Number(w[3]); t.e = Number(w[4]); t.f = Number(w[5]);
			return t;
		}
		// Only lowercase true and false become booleans; "True" fails the float parse too and is
		// passed as text.
		if (w.Length == 1 && (w[0] == "true" || w[0] == "false")) return w[0] == "true";
		// NumberStyles.Float accepts a sign and an exponent, so "-2e3" gives -2000.
		if (w.Length == 1 && float.TryParse(w[0], NumberStyles.Float, Invariant, out f)) return f;
		return string.Join(" ", w);
	}

	/// <summary>
	/// An active object by name; NAME#n is the n-th of that name, from 0.
	/// </summary>
	public static GameObject Find(string name) {
		int n = 0, at = name.LastIndexOf('#');
		// "Image#2" gives the name "Image" and n = 2. Because at must be above 0, a name that
		// starts with # is not split, and a suffix like "#b" that isn't an integer keeps the whole
		// name with n = 0.
		if (at > 0 && int.TryParse(name.Substring(at + 1), out n)) name = name.Substring(0, at);
		// Inactive objects are neither matched nor counted, and a negative n skips nothing.
		GameObject go = EngineHost.SceneObjects.Where(o => o.activeInHierarchy && o.name == name).Skip(n).FirstOrDefault();
		// Nothing in Run catches this, so a bad name ends the program.
		if (go == null) throw new ArgumentException("no active object " + name);
		return go;
	}
}

public static class View {
	public static void Print() {
		Console.WriteLine("== what the player sees ==");
		Camera c = Camera.main;
		// Camera.main can be null, in which case no camera line is printed.
		if (c != null)
			Console.WriteLine("camera " + c.name + " at " + c.transform.position + ", turned " + c.transform.eulerAngles
				+ ", field of view " + c.fieldOfView.ToString("F1") + ", near " + c.near.ToString("F2") + ", far " + c.far.ToString("F1"));
		List<string> lines = new List<string>();
		foreach (GameObject go in EngineHost.SceneObjects) {
			Renderer r = go.GetComponent<Renderer>();
			// Renderers that are disabled or on inactive objects are left out.
			if (r == null || !r.enabled || !go.activeInHierarchy) continue;
			MeshFilter f = go.GetComponent<MeshFilter>();
			Material m = r.sharedMaterial;
			Texture t = m == null ? null : m.mainTexture;
			// An unnamed texture prints as "256x128" because Trim drops the leading space. The
			// vertex count is 0 when there is no filter or mesh.
			lines.Add("renderer " + go.name + ": " + (f == null || f.sharedMesh == null ? 0 : f.sharedMesh.vertexCount) + " vertices, texture "
				+ (t == null ? "none" : (t.name + " " + t.width + "x" + t.height).Trim()) + ", color " + (m == null ? "none" : m.color.ToString())
				+ ", at " + r.bounds.center + " size " + r.bounds.size);
		}
		// Groups keep the order of first appearance, so three identical renderer lines print once,
		// followed by " (x3)".
		foreach (IGrouping<string, string> same in lines.GroupBy(l => l))
			Console.WriteLine(same.Key + (same.Count() > 1 ? " (x" + same.Count() + ")" : ""));
		List<Vector3> gl = EngineHost.Lines;
		// Points are taken in pairs; with five points this prints 2 lines, and the loop bound
		// drops the odd one.
		Console.WriteLine("GL lines: " + gl.Count / 2);
		for (int i = 0; i + 1 < gl.Count; i += 2) Console.WriteLine("  " + gl[i] + " - " + gl[i + 1]);
		foreach (GameObject go in EngineHost.SceneObjects) {
			UILabel label = go.GetComponent<UILabel>();
			// Newlines are escaped so that each label stays on one output line.
			if (label != null && go.activeInHierarchy) Console.WriteLine("label " + go.name + ": \"" + label.text.Replace("\n", "\\n") + "\"");
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null && go.activeInHierarchy) Console.WriteLine("sprite " + go.name + ": " + sprite.spriteName);
			UIRoot root = go.GetComponent<UIRoot>();
			// UI roots are printed even on inactive objects, unlike labels and sprites.
			if (root != null) Console.WriteLine("ui root: " + root.scalingStyle + ", manual height " + root.manualHeight);
		}
		string dir = EngineHost.PersistentDataPath;
		Console.WriteLine("files in " + dir + ":");
		// A missing folder prints only the heading; files are listed in path order.
		if (Directory.Exists(dir))
			foreach (string file in Directory.GetFiles(dir).OrderBy(p => p))
				Console.WriteLine("  " + Path.GetFileName(file) + " (" + new FileInfo(file).Length + " bytes)");
	}
}
