/*
 * Runs a headless game loop from typed commands. Start opens the prefs file, registers the scene
 * builders and loads MainMenu. Execute splits a line into words, and Run chooses a command by its
 * first word: some feed simulated mouse, key, touch or dialog input and then step Engine.Frame,
 * others print the last GUI frame, the prefs, the scene name or one object's state.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>Plays the engine's part: registers the scenes, runs frames and turns typed commands into input.</summary>
public static class Host {
	public static void Start(string prefsFile) {
		PlayerPrefs.Open(prefsFile);
		Scenes.RegisterAll();
		Engine.LoadLevel("MainMenu");
	}

	public static void Frames(float seconds) {
		// Math.Max keeps every wait at least one frame. With a FrameTime of 0.02, 0.05 s gives
		// 2.5, which Math.Round rounds to even: 2 frames. The loop stops early once quit is
		// requested.
		int n = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
		for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
	}

	/// <summary>GUI coordinates (y down from the top) to screen coordinates (y up from the bottom).</summary>
	static Vector2 ToScreen(float x, float y) { return new Vector2(x, Screen.height - y); }

	static Touch TouchAt(Vector2 p, Vector2 delta, TouchPhase phase) {
		return new Touch { position = p, deltaPosition = delta, phase = phase };
	}

	/// <summary>Runs one command line; unknown commands and those missing a word or a number say so.</summary>
	public static void Execute(string line) {
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		try {
			Run(w);
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			Console.WriteLine("bad command: " + line);
		}
	}

	/// <summary>Every number and word is read before the command's first frame runs.</summary>
	static void Run(string[] w) {
		Func<int, float> f = i => float.Parse(w[i], CultureInfo.InvariantCulture);
		switch (w[0]) {
			case "wait":
				Frames(f(1));
				break;
			case "click":
				// Press and release both happen before the single frame runs, so the click starts
				// and ends in that frame.
				Input.PressMouse(ToScreen(f(1), f(2)));
				Input.ReleaseMouse();
				Engine.Frame();
				break;
			case "key":
				Input.PressKey(w[1]);
				Engine.Frame();
				Input.ReleaseKey(w[1]);
				Engine.Frame();
				break;
			case "hold":
				// Seconds is parsed before the key goes down, so a bad or missing number throws
				// without leaving the key held.
				float seconds = f(2);
				Input.PressKey(w[1]);
				Frames(seconds);
				Input.ReleaseKey(w[1]);
				Engine.Frame();
				break;
			case "tap":
				// Zero seconds gives no move frames: just Began, then Ended at the same point.
				Touch(ToScreen(f(1), f(2)), ToScreen(f(1), f(2)), 0);
				break;
			case "drag":
				Touch(ToScreen(f(1), f(2)), ToScreen(f(3), f(4)), f(5));
				break;
			case "press":
				Touch(ToScreen(f(1), f(2)), ToScreen(f(1), f(2)), f(3));
				break;
			case "dialog":
				if (AndroidRateUsPopUp.Open == null) { Console.WriteLine("no dialog is open"); break; }
				AndroidRateUsPopUp.Open.Answer((AndroidDialogResult)Enum.Parse(typeof(AndroidDialogResult), w[1]));
				Engine.Frame();
				break;
			case "gui":
				foreach (var d in GUI.LastFrame) Console.WriteLine(d);
				break;
			case "prefs":
				foreach (var p in PlayerPrefs.All) Console.WriteLine(p.Key + " = " + p.Value);
				break;
			case "find":
				Find(string.Join(" ", w.Skip(1)));
				break;
			case "scene":
				Console.WriteLine(Application.loadedLevelName);
				break;
			default:
				Console.WriteLine("unknown command: " + w[0]);
				break;
		}
	}

	/// <summary>One touch: began at from, moved to to over the seconds (still when they are the same), then ended.</summary>
	static void Touch(Vector2 from, Vector2 to, float seconds) {
		Input.SetTouches(TouchAt(from, Vector2.zero, TouchPhase.Began));
		Engine.Frame();
		// The count is not clamped, so short durations give n = 0 and the loop is skipped,
		// avoiding i / n. With a FrameTime of 0.02, a 0.1 s drag gives n = 5, with steps at 1/5 to
		// 5/5 of the way.
		int n = (int)Math.Round(seconds / Engine.FrameTime);
		Vector2 last = from;
		for (int i = 1; i <= n; i++) {
			Vector2 p = Vector2.Lerp(from, to, (float)i / n);
			// When from and to are equal, every step reports Stationary with a zero delta, which
			// is how press holds still.
			Input.SetTouches(TouchAt(p, p - last, p == last ? TouchPhase.Stationary : TouchPhase.Moved));
			last = p;
			Engine.Frame();
		}
		Input.SetTouches(TouchAt(last, Vector2.zero, TouchPhase.Ended));
		Engine.Frame();
		// Clearing the touches leaves the next frame with no touch after the Ended one.
		Input.SetTouches();
	}

	static void Find(string name) {
		GameObject go = Engine.FindAny(name);
		if (go == null) { Console.WriteLine(name + ": not in the scene"); return; }
		Vector3 p = go.transform.position;
		string line = string.Format("{0}: active={1} position={2} rotation={3:F0}", name, go.activeInHierarchy, p, go.transform.rotation.eulerAngles.z);
		if (Camera.main != null) {
			Vector3 s = Camera.main.WorldToScreenPoint(p);
			// Subtracting from Screen.height converts back to GUI coordinates, matching the
			// numbers the commands take.
			line += string.Format(" screen=({0:F0}, {1:F0})", s.x, Screen.height - s.y);
		}
		Renderer renderer = go.renderer;
		if (renderer != null) {
			line += " color=" + renderer.sharedMaterial.color + " renderer=" + renderer.enabled;
			if (renderer.sharedMaterial.mainTexture != null) line += " texture=" + renderer.sharedMaterial.mainTexture.name;
		}
		var light = go.GetComponent<Light>();
		if (light != null) line += " light=" + light.color;
		var animator = go.GetComponent<Animator>();
		// Parameters use the invariant culture and at most two decimals, so 0.5 prints as 0.5 and
		// 1 as 1.
		if (animator != null) line += (animator.state == null ? "" : " state=" + animator.state) + string.Concat(animator.Parameters.Select(p => string.Format(CultureInfo.InvariantCulture, " {0}={1:0.##}", p.Key, p.Value)));
		var text = go.GetComponent<GUIText>();
		if (text != null) line += " text=\"" + text.text + "\"";
		var mesh = go.GetComponent<TextMesh>();
		if (mesh != null) line += " text=\"" + mesh.text + "\"";
		Console.WriteLine(line);
	}
}
