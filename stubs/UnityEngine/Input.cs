// Stand-in for the engine's input: keys, mouse and touches, injected by the host frame by frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input {
		private static readonly HashSet<string> _held = new HashSet<string>();
		private static readonly HashSet<string> _down = new HashSet<string>();
		private static readonly HashSet<string> _up = new HashSet<string>();
		private static bool _mouseHeld, _mouseDown, _mouseUp;
		private static Touch[] _touches = new Touch[0];
		public static Vector3 mousePosition { get; private set; }

		// The host's surface: a key or the mouse goes down or up before a frame; touches are set per frame.
		public static void PressKey(string name) { _held.Add(name); _down.Add(name); }
		public static void ReleaseKey(string name) { if (_held.Remove(name)) _up.Add(name); }
		public static void PressMouse(Vector2 screenPoint) { mousePosition = screenPoint; _mouseHeld = _mouseDown = true; }
		public static void ReleaseMouse() { if (_mouseHeld) { _mouseHeld = false; _mouseUp = true; } }
		/// <summary>The first touch also drives mouse button 0, as the engine does on a phone.</summary>
		public static void SetTouches(params Touch[] touches) {
			_touches = touches;
			if (touches.Length == 0) return;
			Touch t = touches[0];
			if (t.phase == TouchPhase.Began) PressMouse(t.position);
			else mousePosition = t.position;
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) ReleaseMouse();
		}
		internal static void EndFrame() {
			_down.Clear(); _up.Clear(); _mouseDown = _mouseUp = false;
		}
		internal static bool MouseClickedThisFrame { get { return _mouseUp; } }

		public static bool GetKeyDown(string name) { return _down.Contains(name); }
		public static bool anyKeyDown { get { return _down.Count > 0 || _mouseDown; } }
		public static bool GetButton(string button) { return _held.Contains(KeyOf(button)) || (button == "Fire1" && _mouseHeld); }
		public static bool GetButtonDown(string button) { return _down.Contains(KeyOf(button)) || (button == "Fire1" && _mouseDown); }
		public static bool GetButtonUp(string button) { return _up.Contains(KeyOf(button)) || (button == "Fire1" && _mouseUp); }
		/// <summary>
		/// Only button 0 is modelled; buttons 1 and 2 always give false in this stub.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
		/// <summary>
		/// Only Jump and Cancel are tied to keys, space and escape; Unity's default input settings
		/// also bind Fire1 to left Ctrl, which this stub does not.
		/// </summary>
		private static string KeyOf(string button) { return button == "Jump" ? "space" : button == "Cancel" ? "escape" : ""; }

		public static Touch[] touches { get { return _touches.ToArray(); } }
		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return _touches[index]; }
	}
}
