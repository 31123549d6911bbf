// Stand-in for the engine's player loop: scenes, messages, coroutines, time, levels. Also the host's way in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>The host's surface: register scene builders, load a level, run frames.</summary>
	public static class Engine {
		public const float FrameTime = 0.02f;
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<GameObject> _toDestroy = new List<GameObject>();
		private static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
		private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static bool _building;
		private static string _pendingLevel;
		private static float _fixedClock;
		internal static int _frame;
		public static bool QuitRequested { get; internal set; }

		public static void RegisterScene(string name, Action build) { _scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static int SceneIndex(string name) { return _scenes.FindIndex(s => s.Key == name); }
		internal static string SceneName(int index) { return _scenes[index].Key; }

		/// <summary>For the host: a scene object by name, active or not.</summary>
		public static GameObject FindAny(string name) { return AllObjects().FirstOrDefault(g => g.name == name); }
		internal static void Register(GameObject go) { _objects.Add(go); }
		internal static IEnumerable<GameObject> AllObjects() { return _objects.Where(g => !g._destroyed).ToList(); }
		internal static IEnumerable<Component> AllComponents() { return AllObjects().SelectMany(g => g._components.ToList()); }

		/// <summary>Replaces every object not kept across loads with the named scene's objects.</summary>
		public static void LoadLevel(string name) {
			int index = SceneIndex(name);
			if (index < 0) { Debug.Log("Level '" + name + "' is not in the build"); return; }
			foreach (var go in AllObjects().Where(g => g.transform.parent == null && !g._kept)) DestroyNow(go);
			_objects.RemoveAll(g => g._destroyed);
			Application._loadedLevel = index;
			_building = true;
			try { _scenes[index].Value(); } finally { _building = false; }
			foreach (var go in AllObjects().Where(g => g.transform.parent == null)) Awaken(go);
		}
		/// <summary>Takes an object tree out of the scene as an asset (a prefab): never found, never run, only copied.</summary>
		public static void MakePrefab(GameObject go) {
			foreach (var g in go.GetComponentsInChildren<Transform>().Select(t => t.gameObject)) _objects.Remove(g);
		}
		internal static void RequestLoad(string name) { _pendingLevel = name; }

		internal static void DestroyAtEndOfFrame(GameObject go) { if (!_toDestroy.Contains(go)) _toDestroy.Add(go); }
		/// <summary>An object destroyed this frame gets no more messages (a copy that drops itself in Awake never starts).</summary>
		private static bool Dying(GameObject go) {
			for (Transform t = go.transform; t != null; t = t.parent) if (_toDestroy.Contains(t.gameObject)) return true;
			return false;
		}
		private static void DestroyNow(GameObject go) {
			if (go._destroyed) return;
			foreach (Transform child in go.transform) DestroyNow(child.gameObject);
			go._destroyed = true;
			foreach (var c in go._components) c._destroyed = true;
			if (go.transform.parent != null && !go.transform.parent.gameObject._destroyed) go.transform.parent._children.Remove(go.transform);
		}

		/// <summary>Sends Awake to every component of an active object (and its children) not yet awake.</summary>
		internal static void Awaken(GameObject go) {
			if (_building || !go.activeInHierarchy) return;
			foreach (var c in go._components.ToList()) SendAwake(c);
			foreach (Transform child in go.transform) Awaken(child.gameObject);
		}
		internal static void SendAwake(Component c) {
			var mb = c as MonoBehaviour;
			if (_building || mb == null || mb._awoken || !c.gameObject.activeInHierarchy) return;
			mb._awoken = true;
			Send(mb, "Awake");
		}

		/// <summary>Runs one frame: Start, FixedUpdate and physics, Update, coroutines, LateUpdate, OnGUI, end of frame.</summary>
		public static void Frame() {
			_frame++;
			// Game time advances by a fixed 0.02 s times timeScale each frame, unlike Unity, where
			// deltaTime follows the real time between frames.
			float step = FrameTime * Time.timeScale;
			Time.time += step;
			Time.deltaTime = step;
			RunStarts();
			_fixedClock += step;
			while (_fixedClock >= Time.fixedDeltaTime - 1e-6f) {
				_fixedClock -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (var mb in Live()) Send(mb, "FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = step;
			foreach (var mb in Live()) Send(mb, "Update");
			RunCoroutines(false);
			foreach (var mb in Live()) Send(mb, "LateUpdate");
			GUI.BeginFrame();
			// Each script's OnGUI runs once per frame here, while Unity calls it at least twice a
			// frame, for layout and for repaint, and again for input events.
			foreach (var mb in Live()) { GUI.BeginCall(); Send(mb, "OnGUI"); }
			GUI.EndFrame();
			RunCoroutines(true);
			Input.EndFrame();
			foreach (var go in _toDestroy.ToList()) DestroyNow(go);
			_toDestroy.Clear();
			_objects.RemoveAll(g => g._destroyed);
			_coroutines.RemoveAll(c => c.done);
			if (_pendingLevel != null) {
				string level = _pendingLevel;
				_pendingLevel = null;
				LoadLevel(level);
			}
		}

		private static List<MonoBehaviour> Live() {
			return AllComponents().OfType<MonoBehaviour>().Where(m => m._started && m.enabled && !m._destroyed && m.gameObject.activeInHierarchy && !Dying(m.gameObject)).ToList();
		}
		private static void RunStarts() {
			while (true) {
				var pending = AllComponents().OfType<MonoBehaviour>().Where(m => m._awoken && !m._started && m.enabled && m.gameObject.activeInHierarchy && !Dying(m.gameObject)).ToList();
				if (pending.Count == 0) return;
				foreach (var mb in pending) {
					if (mb._started || mb._destroyed) continue;
					mb._started = true;
					object r = Send(mb, "Start");
					if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
				}
			}
		}

		private static void RunCoroutines(bool endOfFrame) {
			foreach (var co in _coroutines.ToList()) {
				if (co.done) continue;
				if (co.owner._destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (co.Ready(endOfFrame)) co.Step();
			}
		}

		/// <summary>Calls a message by name, at any access level, up the class hierarchy; a script's exception is logged.</summary>
		public static object Send(Component target, string message, params object[] args) {
			if (!(target is MonoBehaviour) || target._destroyed) return null;
			MethodInfo m = FindMethod(target.GetType(), message, args.Length);
			if (m == null) return null;
			try {
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				LogException(e.InnerException);
				return null;
			}
		}
		internal static MethodInfo FindMethod(Type type, string name, int argCount) {
			string key = type.FullName + "." + name + "/" + argCount;
			MethodInfo found;
			if (_methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && (mi.GetParameters().Length == argCount || mi.GetParameters().Length == 0));
			}
			_methods[key] = found;
			return found;
		}
		internal static void LogException(Exception e) {
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		/// <summary>Sends OnApplicationQuit to every live script, then saves the prefs, as the engine does on quit.</summary>
		public static void Quit() {
			foreach (var mb in AllComponents().OfType<MonoBehaviour>().Where(m => m._awoken).ToList()) Send(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool _awoken, _started;
		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
			return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
		}
		private Coroutine StartCoroutine(IEnumerator routine, string name) {
			var co = new Coroutine(this, routine, name);
			Engine._coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(string methodName) {
			foreach (var co in Engine._coroutines.Where(c => c.owner == this && c.name == methodName)) co.done = true;
		}
		public void StopCoroutine(Coroutine routine) { routine.done = true; }
		public static void print(object message) { Debug.Log(message); }
		internal override Component CloneComponent() {
			var c = (MonoBehaviour)base.CloneComponent();
			c._awoken = c._started = false;
			return c;
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour owner;
		internal readonly string name;
		internal bool done;
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		private object _waitingOn;
		private float _resumeAt;
		private int _yieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name) {
			this.owner = owner; this.name = name;
			_stack.Push(routine);
		}
		internal bool Ready(bool endOfFrame) {
			if (_waitingOn is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || _yieldFrame == Engine._frame) return false;
			if (_waitingOn is WaitForSeconds) return Time.time >= _resumeAt - 1e-5f;
			if (_waitingOn is Coroutine) return ((Coroutine)_waitingOn).done;
			return true;
		}
		internal void Step() {
			while (_stack.Count > 0 && !done) {
				bool more;
				try { more = _stack.Peek().MoveNext(); } catch (Exception e) { Engine.LogException(e); done = true; return; }
				if (!more) { _stack.Pop(); continue; }
				object y = _stack.Peek().Current;
				if (y is IEnumerator) { _stack.Push((IEnumerator)y); continue; }
				_waitingOn = y;
				_yieldFrame = Engine._frame;
				if (y is WaitForSeconds) _resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			done = true;
		}
	}

	public static class Time {
		public static float deltaTime = Engine.FrameTime;
		public static float time;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = Engine.FrameTime;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class AsyncOperation : YieldInstruction {
		public float progress { get; internal set; }
	}

	public static class Application {
		internal static int _loadedLevel;
		public static int targetFrameRate;
		public static int loadedLevel { get { return _loadedLevel; } }
		public static string loadedLevelName { get { return Engine.SceneName(_loadedLevel); } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneName(index)); }
		/// <summary>
		/// The level loads at the end of this frame, as with LoadLevel, and progress stays at 0.9,
		/// whereas Unity loads in the background while progress rises. A coroutine that yields the
		/// returned operation resumes on the next frame, as after yielding null, rather than
		/// waiting for the load to finish as in Unity.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name) { Engine.RequestLoad(name); return new AsyncOperation { progress = 0.9f }; }
		/// <summary>
		/// Unlike a built Unity player, which closes, this sends OnApplicationQuit, saves the prefs
		/// and only sets Engine.QuitRequested, leaving further frames to the host.
		/// </summary>
		public static void Quit() { Engine.Quit(); }
		/// <summary>
		/// OpenURL and CaptureScreenshot only print their argument in this stub; Unity opens the
		/// link and writes an image file.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void CaptureScreenshot(string file) { Debug.Log("CaptureScreenshot: " + file); }
	}

	public static class QualitySettings {
		public static int vSyncCount;
	}

	public static class Resources {
		private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		/// <summary>For the host: the placeholder served under a path.</summary>
		public static void Register(string path, Object asset) { _assets[path] = asset; }
		public static Object Load(string path) { Object o; return _assets.TryGetValue(path, out o) ? o : null; }
	}
}
