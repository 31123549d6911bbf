// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool _destroyed;
		private string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a._destroyed;
			bool bNull = ReferenceEquals(b, null) || b._destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) {
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (go != null) { Engine.DestroyAtEndOfFrame(go); return; }
			Component c = obj as Component;
			// A component is removed from its object and marked destroyed at once in this stub,
			// unlike Unity, which delays destruction until the end of the current frame.
			if (c != null) { c.gameObject.RemoveComponent(c); return; }
			obj._destroyed = true;
		}
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if (go != null) go.transform.root.gameObject._kept = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = go.CloneTree(position, rotation);
			return original is GameObject ? (Object)copy : copy.GetComponent(original.GetType());
		}
		public static Object Instantiate(Object original) {
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			return Instantiate(original, go.transform.position, go.transform.rotation);
		}

		public static Object[] FindObjectsOfType(Type type) {
			// Only components are searched here, so asking for GameObject gives an empty array in
			// this stub, unlike Unity, which returns the active game objects.
			var found = Engine.AllComponents().Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
			Array result = Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return (Object[])result;
		}
		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectsOfType(typeof(T)).FirstOrDefault() as T;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> _components = new List<Component>();
		internal bool _kept;
		private bool _active = true;
		public string tag = "Untagged";
		public int layer;
		private readonly Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			_active = value;
			if (!was && activeInHierarchy) Engine.Awaken(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			if (activeInHierarchy) Engine.SendAwake(c);
			return c;
		}
		internal void RemoveComponent(Component c) { c._destroyed = true; _components.Remove(c); }

		public T GetComponent<T>() where T : class { return _components.FirstOrDefault(c => c is T) as T; }
		public Component GetComponent(Type type) { return _components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponentInChildren<T>() where T : class {
			if (!activeInHierarchy) return null;
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform) {
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : class {
			// Components on inactive objects are included in this stub, unlike Unity, whose
			// GetComponentsInChildren without includeInactive skips inactive objects.
			var list = new List<T>(_components.OfType<T>());
			foreach (Transform child in transform) list.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return list.ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public static GameObject Find(string name) {
			// Only whole names are compared in this stub, unlike Unity, which also accepts a
			// slash-separated path.
			return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			return Engine.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		/// <summary>Copies this object with its children and components; fields pointing into the
		/// original are pointed into the copy.</summary>
		internal GameObject CloneTree(Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyShallow(this, null, map);
			foreach (var pair in map.ToList()) {
				if (pair.Key is Component && !(pair.Key is Transform)) Remap((Component)pair.Value, map);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy._kept = false;
			Engine.Awaken(copy);
			return copy;
		}
		static GameObject CopyShallow(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
			go.tag = src.tag; go.layer = src.layer; go._active = src._active;
			map[src] = go; map[src.transform] = go.transform;
			go.transform._localPosition = src.transform._localPosition;
			go.transform._localRotation = src.transform._localRotation;
			go.transform.localScale = src.transform.localScale;
			if (parent != null) { go.transform._parent = parent; parent._children.Add(go.transform); }
			foreach (var c in src._components) {
				if (c is Transform) continue;
				var cc = c.CloneComponent();
				cc._gameObject = go;
				go._components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in src.transform._children) CopyShallow(child.gameObject, go.transform, map);
			return go;
		}
		static void Remap(Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(c);
					if (v is Object && map.ContainsKey((Object)v)) f.SetValue(c, map[(Object)v]);
					else if (v is Object[] && f.FieldType.IsArray) {
						var arr = (Array)((Array)v).Clone();
						for (int i = 0; i < arr.Length; i++) {
							var e = arr.GetValue(i) as Object;
							if (!ReferenceEquals(e, null) && map.ContainsKey(e)) arr.SetValue(map[e], i);
						}
						f.SetValue(c, arr);
					}
				}
			}
		}
	}

	public class Component : Object {
		internal GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } }
		public virtual Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public T GetComponent<T>() where T : class { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : class { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return _gameObject.GetComponentsInChildren<T>(); }
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Collider collider { get { return _gameObject.collider; } }
		public AudioSource audio { get { return _gameObject.audio; } }
		public ParticleSystem particleSystem { get { return _gameObject.particleSystem; } }
		internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component {
		private bool _enabled = true;
		public bool enabled {
			get { return _enabled; }
			// Setting enabled only stores the flag in this stub, unlike Unity, which also calls
			// OnEnable or OnDisable on MonoBehaviours.
			set { _enabled = value; }
		}
	}

	public class Transform : Component, IEnumerable {
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public override Transform transform { get { return this; } }
		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public Transform parent {
			get { return _parent; }
			set {
				Vector3 world = position;
				Quaternion worldRotation = rotation;
				if (_parent != null) _parent._children.Remove(this);
				_parent = value;
				if (value != null) value._children.Add(this);
				position = world;
				rotation = worldRotation;
			}
		}
		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Vector3 position {
			// World position here ignores the parent's scale, unlike Unity, which also scales the
			// local position by the parent's scale.
			get { return _parent == null ? _localPosition : _parent.position + _parent.rotation.RotateZ(_localPosition); }
			set { _localPosition = _parent == null ? value : Quaternion.Euler(0, 0, -_parent.rotation.eulerAngles.z).RotateZ(value - _parent.position); }
		}
		public Quaternion rotation {
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Euler(value.eulerAngles - _parent.rotation.eulerAngles); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale {
			get {
				Vector3 s = localScale;
				for (Transform p = _parent; p != null; p = p._parent) s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
				return s;
			}
		}
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int i) { return _children[i]; }
		/// <summary>
		/// Only direct children with that exact name are matched in this stub, unlike Unity, which
		/// also follows a slash-separated path.
		/// </summary>
		public Transform Find(string name) { return _children.FirstOrDefault(c => c.gameObject.name == name); }
		public void Translate(float x, float y, float z) { position = position + new Vector3(x, y, z); }
		public void Rotate(float x, float y, float z) { _localRotation = Quaternion.Euler(_localRotation.eulerAngles + new Vector3(x, y, z)); }
		public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }
	}
}
