// Stand-in for the LeanTween tween library: LTRect, LTDescr, LeanTween and LeanTweenType, run each frame by a kept driver behaviour.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The ease curves the game names; linear where none is set.</summary>
public enum LeanTweenType {
	linear,
	easeOutQuad,
	easeInQuad,
	easeInCubic,
	easeOutElastic
}

/// <summary>
/// The rectangle a GUI element is drawn in (GUI coordinates), with an alpha that tweens can fade.
/// Once a tween has set the alpha, reading the rect (where the element is drawn) applies it to GUI.color.
/// </summary>
public class LTRect {
	private Rect _rect;
	public float alpha = 1f;
	internal bool alphaTweened;

	public LTRect(float x, float y, float width, float height) {
		_rect = new Rect(x, y, width, height);
	}

	public Rect rect {
		get {
			if (alphaTweened) {
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
			}
			return _rect;
		}
		set { _rect = value; }
	}

	public float x {
		get { return _rect.x; }
		set { _rect.x = value; }
	}
}

/// <summary>One tween: settings are chained on it, and id names it for LeanTween.cancel.</summary>
public class LTDescr {
	internal enum Kind { Move, Scale, Alpha }

	private static int _nextId = 1;

	private readonly Kind _kind;
	private readonly LTRect _rect;
	private readonly GameObject _go;
	private readonly Vector3 _to;
	private readonly float _time;
	private Vector3 _from;
	private float _delay;
	private float _passed;
	private bool _started;
	private LeanTweenType _ease = LeanTweenType.linear;
	private System.Action _onComplete;
	internal bool cancelled;

	public int id { get; private set; }

	internal LTDescr(Kind kind, LTRect rect, GameObject go, Vector3 to, float time) {
		id = _nextId++;
		_kind = kind;
		_rect = rect;
		_go = go;
		_to = to;
		_time = time;
	}

	public LTDescr setEase(LeanTweenType ease) {
		_ease = ease;
		return this;
	}

	public LTDescr setDelay(float delay) {
		_delay = delay;
		return this;
	}

	public LTDescr setOnComplete(System.Action onComplete) {
		_onComplete = onComplete;
		return this;
	}

	internal bool IsOn(LTRect rect) {
		return _rect != null && _rect == rect;
	}

	internal bool IsOn(GameObject go) {
		return _rect == null && (object)_go == (object)go;
	}

	/// <summary>A GameObject target that was destroyed drops the tween.</summary>
	internal bool TargetGone {
		get { return _rect == null && !_go; }
	}

	internal System.Action OnComplete {
		get { return _onComplete; }
	}

	/// <summary>Advances by dt seconds; true once the target sits exactly on the end value.</summary>
	internal bool Step(float dt) {
		if (!_started) {
			_delay -= dt;
			if (_delay > 0) {
				return false;
			}
			// The time left over after the delay counts towards the tween.
			dt = -_delay;
			_started = true;
			_from = Get();
		}
		_passed += dt;
		// A small allowance keeps float sums such as 25 x 0.02 from costing an extra frame.
		if (_passed >= _time - 0.0001f) {
			Set(_to);
			return true;
		}
		float t = Ease(_ease, _passed / _time);
		Set(_from + (_to - _from) * t);
		return false;
	}

	private Vector3 Get() {
		if (_rect != null) {
			Rect r = _rect.rect;
			switch (_kind) {
				case Kind.Move: return new Vector3(r.x, r.y, 0);
				case Kind.Scale: return new Vector3(r.width, r.height, 0);
				default: return new Vector3(_rect.alpha, 0, 0);
			}
		}
		switch (_kind) {
			case Kind.Move: return _go.transform.position;
			case Kind.Scale: return _go.transform.localScale;
			default:
				Renderer renderer = _go.renderer;
				return new Vector3(renderer != null ? renderer.material.color.a : 1f, 0, 0);
		}
	}

	private void Set(Vector3 v) {
		if (_rect != null) {
			Rect r = _rect.rect;
			switch (_kind) {
				case Kind.Move: r.x = v.x; r.y = v.y; break;
				case Kind.Scale: r.width = v.x; r.height = v.y; break;
				default: _rect.alpha = v.x; _rect.alphaTweened = true; return;
			}
			_rect.rect = r;
			return;
		}
		switch (_kind) {
			case Kind.Move: _go.transform.position = v; break;
			case Kind.Scale: _go.transform.localScale = v; break;
			default:
				Renderer renderer = _go.renderer;
				if (renderer != null) {
					Color c = renderer.material.color;
					c.a = v.x;
					renderer.material.color = c;
				}
				break;
		}
	}

	/// <summary>The eased share (0 at the start, 1 at the end) for a time share t of 0..1.</summary>
	internal static float Ease(LeanTweenType ease, float t) {
		switch (ease) {
			case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutElastic:
				// Shoots past the end, then swings back and settles with a shrinking wobble.
				if (t <= 0f) {
					return 0f;
				}
				if (t >= 1f) {
					return 1f;
				}
				const float period = 0.3f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period) + 1f;
			default: return t;
		}
	}
}

/// <summary>Starts tweens on GUI rectangles and GameObjects; they run on a kept driver object made on first use.</summary>
public static class LeanTween {
	private static LeanTweenDriver _driver;

	private static LeanTweenDriver Driver {
		get {
			if (!_driver) {
				GameObject go = new GameObject("LeanTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_driver = go.AddComponent<LeanTweenDriver>();
			}
			return _driver;
		}
	}

	private static LTDescr Add(LTDescr descr) {
		Driver.tweens.Add(descr);
		return descr;
	}

	public static LTDescr move(LTRect ltRect, Vector2 to, float time) {
		return Add(new LTDescr(LTDescr.Kind.Move, ltRect, null, to, time));
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time) {
		return Add(new LTDescr(LTDescr.Kind.Move, null, gameObject, to, time));
	}

	/// <summary>Tweens the rectangle's width and height.</summary>
	public static LTDescr scale(LTRect ltRect, Vector2 to, float time) {
		return Add(new LTDescr(LTDescr.Kind.Scale, ltRect, null, to, time));
	}

	/// <summary>Tweens the object's local scale.</summary>
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) {
		return Add(new LTDescr(LTDescr.Kind.Scale, null, gameObject, to, time));
	}

	public static LTDescr alpha(LTRect ltRect, float to, float time) {
		return Add(new LTDescr(LTDescr.Kind.Alpha, ltRect, null, new Vector3(to, 0, 0), time));
	}

	/// <summary>Tweens the alpha of the object's renderer material colour.</summary>
	public static LTDescr alpha(GameObject gameObject, float to, float time) {
		return Add(new LTDescr(LTDescr.Kind.Alpha, null, gameObject, new Vector3(to, 0, 0), time));
	}

	/// <summary>True while a tween on the rectangle is waiting out its delay or running.</summary>
	public static bool isTweening(LTRect ltRect) {
		foreach (LTDescr d in Driver.tweens) {
			if (!d.cancelled && d.IsOn(ltRect)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>Stops the rectangle's tween with that id where it is, without its completion action.</summary>
	public static void cancel(LTRect ltRect, int id) {
		Driver.tweens.RemoveAll(d => {
			if (d.id == id && d.IsOn(ltRect)) {
				d.cancelled = true;
				return true;
			}
			return false;
		});
	}

	/// <summary>Stops every tween on the object where it is, without completion actions.</summary>
	public static void cancel(GameObject gameObject) {
		Driver.tweens.RemoveAll(d => {
			if (d.IsOn(gameObject)) {
				d.cancelled = true;
				return true;
			}
			return false;
		});
	}
}

/// <summary>Advances every tween by Time.deltaTime each frame, in the order they were made, so a later tween wins where two overlap.</summary>
internal class LeanTweenDriver : MonoBehaviour {
	internal readonly List<LTDescr> tweens = new List<LTDescr>();

	private void Update() {
		float dt = Time.deltaTime;
		// A copy, because completion actions may start or cancel tweens.
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.cancelled) {
				continue;
			}
			if (d.TargetGone) {
				d.cancelled = true;
				tweens.Remove(d);
				continue;
			}
			if (d.Step(dt)) {
				tweens.Remove(d);
				if (d.OnComplete != null) {
					// Logged like a script's exception, so one failing action does not hold up the other tweens.
					try {
						d.OnComplete();
					} catch (System.Exception e) {
						Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
					}
				}
			}
		}
	}
}
