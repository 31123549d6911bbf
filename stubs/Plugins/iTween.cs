// Stand-in for the iTween tween library: RotateBy, FadeTo, Hash and the full-screen camera fade layer.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Starts iTween-style tweens; they run on a kept driver object made on first use.</summary>
public class iTween {
	private static iTweenDriver _driver;
	private static iTweenCameraFade _fade;

	private static iTweenDriver Driver {
		get {
			if (!_driver) {
				GameObject go = new GameObject("iTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_driver = go.AddComponent<iTweenDriver>();
			}
			return _driver;
		}
	}

	/// <summary>The fade layer belongs to the scene, as the engine's fade texture would, so a level load clears it.</summary>
	private static iTweenCameraFade Fade {
		get {
			if (!_fade) {
				GameObject go = new GameObject("iTween Camera Fade");
				_fade = go.AddComponent<iTweenCameraFade>();
			}
			return _fade;
		}
	}

	/// <summary>Builds the argument table from name, value pairs.</summary>
	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>Turns the object by "amount" whole turns (a Vector3 per axis) over "time" seconds, eased by "easetype".</summary>
	public static void RotateBy(GameObject target, Hashtable args) {
		Vector3 amount = args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero;
		float time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		LeanTweenType ease = LeanTweenType.linear;
		if (args.ContainsKey("easetype")) {
			System.Enum.TryParse((string)args["easetype"], true, out ease);
		}
		Driver.tweens.Add(new iTweenDriver.Rotate(target, amount * 360f, time, ease));
	}

	/// <summary>Fades the alpha of the object's and its children's text and renderer colours.</summary>
	public static void FadeTo(GameObject target, float alpha, float time) {
		Driver.tweens.Add(new iTweenDriver.FadeColors(target, alpha, time));
	}

	/// <summary>Makes the fade layer (clear) with the texture, or gives the existing one the texture.</summary>
	public static void CameraFadeAdd(Texture2D texture) {
		Fade.texture = texture;
	}

	/// <summary>Swaps the fade layer's texture.</summary>
	public static void CameraFadeSwap(Texture2D texture) {
		Fade.texture = texture;
	}

	/// <summary>The fade layer's alpha goes from amount to 0 over the time.</summary>
	public static void CameraFadeFrom(float amount, float time) {
		Fade.Begin(amount, 0f, time);
	}

	/// <summary>The fade layer's alpha goes from its current value to amount over the time.</summary>
	public static void CameraFadeTo(float amount, float time) {
		Fade.Begin(Fade.alpha, amount, time);
	}
}

/// <summary>Advances the iTween tweens by Time.deltaTime each frame, in the order they were made.</summary>
internal class iTweenDriver : MonoBehaviour {
	internal readonly List<Tween> tweens = new List<Tween>();

	private void Update() {
		float dt = Time.deltaTime;
		foreach (Tween t in tweens.ToArray()) {
			if (!t.target || t.Step(dt)) {
				tweens.Remove(t);
			}
		}
	}

	internal abstract class Tween {
		internal readonly GameObject target;
		private readonly float _time;
		private readonly LeanTweenType _ease;
		private float _passed;
		private bool _started;

		protected Tween(GameObject target, float time, LeanTweenType ease) {
			this.target = target;
			_time = time;
			_ease = ease;
		}

		/// <summary>Advances by dt seconds; true once the target is exactly on the end value.</summary>
		internal bool Step(float dt) {
			if (!_started) {
				_started = true;
				Begin();
			}
			_passed += dt;
			// A small allowance keeps float sums from costing an extra frame.
			if (_passed >= _time - 0.0001f) {
				Apply(1f);
				return true;
			}
			Apply(LTDescr.Ease(_ease, _passed / _time));
			return false;
		}

		/// <summary>Reads the start values from the target.</summary>
		protected abstract void Begin();

		/// <summary>Puts the target at the eased share (0 at the start, 1 at the end).</summary>
		protected abstract void Apply(float share);
	}

	/// <summary>Turns by a number of degrees per axis from the euler angles the object has when it starts.</summary>
	internal class Rotate : Tween {
		private readonly Vector3 _degrees;
		private Vector3 _from;

		internal Rotate(GameObject target, Vector3 degrees, float time, LeanTweenType ease) : base(target, time, ease) {
			_degrees = degrees;
		}

		protected override void Begin() {
			_from = target.transform.eulerAngles;
		}

		protected override void Apply(float share) {
			target.transform.rotation = Quaternion.Euler(_from + _degrees * share);
		}
	}

	/// <summary>Fades every GUIText, TextMesh and renderer colour on the object and its children.</summary>
	internal class FadeColors : Tween {
		private readonly float _to;
		private readonly List<Slot> _slots = new List<Slot>();

		internal FadeColors(GameObject target, float alpha, float time) : base(target, time, LeanTweenType.linear) {
			_to = alpha;
		}

		protected override void Begin() {
			Collect(target.transform);
		}

		private void Collect(Transform t) {
			GUIText guiText = t.gameObject.GetComponent<GUIText>();
			if (guiText != null) {
				_slots.Add(new Slot(() => guiText.color, c => guiText.color = c));
			}
			TextMesh textMesh = t.gameObject.GetComponent<TextMesh>();
			if (textMesh != null) {
				_slots.Add(new Slot(() => textMesh.color, c => textMesh.color = c));
			}
			Renderer renderer = t.gameObject.renderer;
			if (renderer != null && renderer.material != null) {
				Material material = renderer.material;
				_slots.Add(new Slot(() => material.color, c => material.color = c));
			}
			for (int i = 0; i < t.childCount; i++) {
				Collect(t.GetChild(i));
			}
		}

		protected override void Apply(float share) {
			foreach (Slot slot in _slots) {
				Color c = slot.get();
				c.a = slot.from + (_to - slot.from) * share;
				slot.set(c);
			}
		}

		private class Slot {
			internal readonly System.Func<Color> get;
			internal readonly System.Action<Color> set;
			internal readonly float from;

			internal Slot(System.Func<Color> get, System.Action<Color> set) {
				this.get = get;
				this.set = set;
				from = get().a;
			}
		}
	}
}

/// <summary>A full-screen layer drawn over the view while its alpha is above 0.</summary>
internal class iTweenCameraFade : MonoBehaviour {
	internal Texture2D texture;
	internal float alpha;
	private float _from;
	private float _to;
	private float _time;
	private float _passed;
	private bool _fading;

	internal void Begin(float from, float to, float time) {
		_from = from;
		_to = to;
		_time = time;
		_passed = 0f;
		_fading = true;
		alpha = from;
	}

	private void Update() {
		if (!_fading) {
			return;
		}
		_passed += Time.deltaTime;
		if (_passed >= _time - 0.0001f) {
			alpha = _to;
			_fading = false;
		} else {
			alpha = _from + (_to - _from) * (_passed / _time);
		}
	}

	private void OnGUI() {
		if (alpha <= 0f) {
			return;
		}
		// A high depth asks to be drawn behind the game's own GUI, as the engine draws its fade texture before OnGUI.
		GUI.depth = 1000;
		Color old = GUI.color;
		GUI.color = new Color(old.r, old.g, old.b, Mathf.Clamp01(alpha));
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "");
		GUI.color = old;
	}
}
