// Stand-in for the engine's immediate-mode GUI: records what OnGUI draws and answers the host's clicks.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class RectOffset {
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyleState {
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle {
		public string name = "";
		public int fontSize;
		public Vector2 contentOffset;
		public RectOffset padding = new RectOffset();
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle(string name) { this.name = name; }
	}

	/// <summary>A skin of blank styles: each appears, named, on first use (the art is missing).</summary>
	public class GUISkin : Object {
		private readonly Dictionary<string, GUIStyle> _styles = new Dictionary<string, GUIStyle>();
		public GUIStyle GetStyle(string styleName) {
			GUIStyle s;
			if (!_styles.TryGetValue(styleName, out s)) _styles[styleName] = s = new GUIStyle(styleName);
			return s;
		}
		public GUIStyle button { get { return GetStyle("button"); } }
		public GUIStyle box { get { return GetStyle("box"); } }
		public GUIStyle label { get { return GetStyle("label"); } }
	}

	/// <summary>One thing OnGUI drew: its kind, text, style name, rect on the screen and GUI.color's alpha (shown below 1).</summary>
	public class GUIDraw {
		public string kind, text, style;
		public Rect rect;
		public float alpha;
		public override string ToString() {
			return string.Format("{0} \"{1}\" [{2}] {3}", kind, (text ?? "").Replace("\n", "\\n"), style, rect) + (alpha < 1 ? string.Format(" alpha={0:F2}", alpha) : "");
		}
	}

	public static class GUI {
		private static List<GUIDraw> _drawing = new List<GUIDraw>();
		private static List<GUIDraw> _lastFrame = new List<GUIDraw>();
		private static readonly Stack<Vector2> _scroll = new Stack<Vector2>();
		private static bool _clickTaken;
		private static readonly GUISkin _defaultSkin = new GUISkin();
		private static GUISkin _skin;
		public static GUISkin skin { get { return _skin ?? _defaultSkin; } set { _skin = value; } }
		public static Color color = Color.white;
		/// <summary>
		/// Stored but never read here, so it does not order the scripts' OnGUI calls as it does in
		/// Unity.
		/// </summary>
		public static int depth;

		/// <summary>For the host: what OnGUI drew on the last frame.</summary>
		public static IList<GUIDraw> LastFrame { get { return _lastFrame; } }
		internal static void BeginFrame() { _drawing = new List<GUIDraw>(); _clickTaken = false; }
		/// <summary>Each script's OnGUI starts on the default skin and colour, outside any scroll view.</summary>
		internal static void BeginCall() { _scroll.Clear(); _skin = null; color = Color.white; GUILayout.BeginFrame(); }
		internal static void EndFrame() { _lastFrame = _drawing; }

		private static Rect Record(string kind, Rect r, string text, GUIStyle style) {
			Vector2 offset = _scroll.Count > 0 ? _scroll.Peek() : Vector2.zero;
			var screen = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
			_drawing.Add(new GUIDraw { kind = kind, text = text, style = style == null ? "" : style.name, rect = screen, alpha = color.a });
			return screen;
		}
		private static bool Clicked(Rect screen) {
			if (_clickTaken || !Input.MouseClickedThisFrame) return false;
			Vector3 m = Input.mousePosition;
			if (!screen.Contains(new Vector2(m.x, Screen.height - m.y))) return false;
			_clickTaken = true;
			return true;
		}

		public static void Box(Rect position, string text) { Record("Box", position, text, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text, style); }
		/// <summary>
		/// The image is dropped: the box is recorded with empty text and the skin's box style.
		/// </summary>
		public static void Box(Rect position, Texture image) { Record("Box", position, "", skin.box); }
		public static void Label(Rect position, string text) { Record("Label", position, text, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, style); }
		public static bool Button(Rect position, string text) { return Clicked(Record("Button", position, text, skin.button)); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(Record("Button", position, text, style)); }

		/// <summary>The position comes back kept within the content: 0 to the content size less the visible size.</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) {
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Mathf.Max(0, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Mathf.Max(0, viewRect.height - position.height));
			Vector2 outer = _scroll.Count > 0 ? _scroll.Peek() : Vector2.zero;
			_scroll.Push(new Vector2(outer.x + position.x - scrollPosition.x, outer.y + position.y - scrollPosition.y));
			return scrollPosition;
		}
		public static void EndScrollView() { if (_scroll.Count > 0) _scroll.Pop(); }
	}

	public static class GUILayout {
		private static float _y;
		internal static void BeginFrame() { _y = 0; }
		/// <summary>
		/// Each button gets a fixed 200 by 20 rect, 22 pixels below the last one, rather than a
		/// size measured from its text and style as in Unity.
		/// </summary>
		public static bool Button(string text) {
			var r = new Rect(0, _y, 200, 20);
			_y += 22;
			return GUI.Button(r, text);
		}
	}
}
