// Stand-in for the engine's physics: plain 2D boxes and bodies, and 3D ray hits for picking.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float mass = 1f;
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool fixedAngle;
		public float angularVelocity;
		internal Vector2 _force;
		internal float _torque;
		public void AddForce(Vector2 force) { _force += force; }
		public void AddTorque(float torque) { _torque += torque; }
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		/// <summary>The body it moves with: its own, else its parent's.</summary>
		internal Rigidbody2D Body {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					var rb = t.gameObject.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		internal virtual Rect Bounds { get { return new Rect(); } }
	}

	/// <summary>An axis-aligned box: its size and offset turned with the object about z, then boxed.</summary>
	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
		public Vector2 center { get { return offset; } set { offset = value; } }
		/// <summary>
		/// A turned box is widened to an axis-aligned one in this stub, unlike Unity, which
		/// collides with the oriented box.
		/// </summary>
		internal override Rect Bounds {
			get {
				Vector3 s = transform.lossyScale;
				Quaternion rot = transform.rotation;
				Vector3 c = transform.position + rot.RotateZ(new Vector3(offset.x * s.x, offset.y * s.y, 0));
				Vector3 ex = rot.RotateZ(new Vector3(size.x * s.x / 2, 0, 0));
				Vector3 ey = rot.RotateZ(new Vector3(0, size.y * s.y / 2, 0));
				float hw = Math.Abs(ex.x) + Math.Abs(ey.x), hh = Math.Abs(ex.y) + Math.Abs(ey.y);
				return new Rect(c.x - hw, c.y - hh, 2 * hw, 2 * hh);
			}
		}
	}

	public struct ContactPoint2D {
		public Vector2 point;
	}

	public class Collision2D {
		public Collider2D collider;
		public ContactPoint2D[] contacts;
		public GameObject gameObject { get { var rb = collider.Body; return rb != null ? rb.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit2D {
		public Vector2 point;
		public Collider2D collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class LayerMask {
		/// <summary>
		/// Layer names are a fixed list in this stub, unlike Unity, which reads them from the
		/// project's settings.
		/// </summary>
		private static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Block" };
		public static int NameToLayer(string name) { return _names.IndexOf(name); }
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);
		private static readonly HashSet<string> _touching = new HashSet<string>();

		private static List<Collider2D> Colliders() {
			return Engine.AllComponents().OfType<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
		}
		private static bool Overlap(Rect a, Rect b) { return a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax; }

		/// <summary>One fixed step: forces, gravity and motion, push-out from solids, then enter messages.</summary>
		internal static void Step(float dt) {
			var bodies = Engine.AllComponents().OfType<Rigidbody2D>().Where(b => b.gameObject.activeInHierarchy).ToList();
			var colliders = Colliders();
			foreach (var rb in bodies) {
				// A kinematic body does not move by its velocity in this stub, unlike Unity, where
				// a kinematic Rigidbody2D still follows its velocity.
				if (rb.isKinematic) { rb._force = Vector2.zero; rb._torque = 0; continue; }
				rb.velocity += rb._force / rb.mass * dt + gravity * rb.gravityScale * dt;
				rb.angularVelocity += rb._torque * dt;
				rb._force = Vector2.zero; rb._torque = 0;
				if (!rb.fixedAngle && rb.angularVelocity != 0) rb.transform.Rotate(0, 0, rb.angularVelocity * dt);
				var own = colliders.Where(c => !c.isTrigger && c.Body == rb).ToList();
				var solids = colliders.Where(c => !c.isTrigger && c.Body != rb).ToList();
				Vector2 move = rb.velocity * dt;
				int n = Math.Max(1, (int)Math.Ceiling(move.magnitude / 0.25f));
				for (int i = 0; i < n; i++) {
					rb.transform.position = rb.transform.position + (Vector3)(move / n);
					foreach (var mine in own) foreach (var other in solids) PushOut(rb, mine, other);
				}
			}
			// Only enter messages are sent; this stub has no stay or exit calls for collisions or
			// triggers, unlike Unity.
			SendEnters(colliders);
		}

		private static void PushOut(Rigidbody2D rb, Collider2D mine, Collider2D other) {
			Rect a = mine.Bounds, b = other.Bounds;
			if (!Overlap(a, b)) return;
			float left = a.xMax - b.xMin, right = b.xMax - a.xMin, down = a.yMax - b.yMin, up = b.yMax - a.yMin;
			float dx = left < right ? -left : right, dy = down < up ? -down : up;
			if (Math.Abs(dx) < Math.Abs(dy)) {
				rb.transform.position = rb.transform.position + new Vector3(dx, 0, 0);
				if (rb.velocity.x * dx < 0) rb.velocity = new Vector2(0, rb.velocity.y);
			} else {
				rb.transform.position = rb.transform.position + new Vector3(0, dy, 0);
				if (rb.velocity.y * dy < 0) rb.velocity = new Vector2(rb.velocity.x, 0);
			}
		}

		private static void SendEnters(List<Collider2D> colliders) {
			var now = new HashSet<string>();
			var enters = new List<KeyValuePair<Collider2D, Collider2D>>();
			var bodies = colliders.ToDictionary(c => c, c => c.Body);
			var bounds = colliders.ToDictionary(c => c, c => c.Bounds);
			for (int i = 0; i < colliders.Count; i++) {
				var a = colliders[i];
				for (int j = i + 1; j < colliders.Count; j++) {
					var b = colliders[j];
					Rigidbody2D ra = bodies[a], rbb = bodies[b];
					if (ra == null && rbb == null || ra == rbb) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					bool dynamic = (ra != null && !ra.isKinematic) || (rbb != null && !rbb.isKinematic);
					if (!trigger && !dynamic) continue;
					Rect ba = bounds[a], bb = bounds[b];
					// Touching counts, so a body resting on a solid keeps its contact.
					if (!(ba.xMin <= bb.xMax + 0.01f && bb.xMin <= ba.xMax + 0.01f && ba.yMin <= bb.yMax + 0.01f && bb.yMin <= ba.yMax + 0.01f)) continue;
					string key = a.GetHashCode() + ":" + b.GetHashCode();
					now.Add(key);
					if (!_touching.Contains(key)) enters.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
				}
			}
			_touching.Clear();
			_touching.UnionWith(now);
			foreach (var pair in enters) {
				Collider2D a = pair.Key, b = pair.Value;
				if (a.isTrigger || b.isTrigger) {
					Message(a.gameObject, "OnTriggerEnter2D", b);
					Message(b.gameObject, "OnTriggerEnter2D", a);
				} else {
					Rect ba = a.Bounds, bb = b.Bounds;
					var point = new Vector2((Math.Max(ba.xMin, bb.xMin) + Math.Min(ba.xMax, bb.xMax)) / 2, (Math.Max(ba.yMin, bb.yMin) + Math.Min(ba.yMax, bb.yMax)) / 2);
					var contacts = new[] { new ContactPoint2D { point = point } };
					Message(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b, contacts = contacts });
					Message(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = contacts });
				}
			}
		}
		private static void Message(GameObject go, string message, object arg) {
			if (go._destroyed) return;
			foreach (var c in go._components.ToList()) {
				var mb = c as MonoBehaviour;
				// Disabled MonoBehaviours get no collision or trigger messages in this stub,
				// unlike Unity, which sends those events to them too.
				if (mb != null && mb.enabled && mb._awoken) Engine.Send(mb, message, arg);
			}
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) {
			Vector2 d = end - start;
			return Cast(start, d, 1f, layerMask);
		}
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			float m = direction.magnitude;
			return Cast(origin, direction / m, float.IsInfinity(distance) ? 1e6f : distance, layerMask);
		}
		/// <summary>The first box on the mask's layers met along origin + dir * t, t in [0, maxT].</summary>
		private static RaycastHit2D Cast(Vector2 origin, Vector2 dir, float maxT, int layerMask) {
			var best = new RaycastHit2D();
			float bestT = float.MaxValue;
			foreach (var c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Rect r = c.Bounds;
				float t0 = 0, t1 = maxT;
				if (!Slab(origin.x, dir.x, r.xMin, r.xMax, ref t0, ref t1) || !Slab(origin.y, dir.y, r.yMin, r.yMax, ref t0, ref t1)) continue;
				if (t0 < bestT) { bestT = t0; best = new RaycastHit2D { collider = c, point = origin + dir * t0 }; }
			}
			return best;
		}
		internal static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1) {
			if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			if (a > b) { float t = a; a = b; b = t; }
			t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
			return t0 <= t1;
		}
	}

	public class Collider : Behaviour {
		internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
	}
	public class SphereCollider : Collider {
		public float radius = 0.5f;
		public Vector3 center;
		internal override bool Hit(Ray ray, out float distance) {
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 oc = ray.origin - (transform.position + center);
			float b = oc.x * ray.direction.x + oc.y * ray.direction.y + oc.z * ray.direction.z;
			float c = oc.x * oc.x + oc.y * oc.y + oc.z * oc.z - r * r;
			float disc = b * b - c;
			distance = -b - (float)Math.Sqrt(Math.Max(disc, 0));
			return disc >= 0 && distance >= 0;
		}
	}
	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
		public Vector3 center;
		/// <summary>
		/// Rotation is ignored in this stub, unlike Unity, which tests the ray against the box as
		/// turned with its object.
		/// </summary>
		internal override bool Hit(Ray ray, out float distance) {
			Vector3 s = transform.lossyScale, p = transform.position + center;
			Vector3 h = new Vector3(size.x * s.x / 2, size.y * s.y / 2, size.z * s.z / 2);
			float t0 = 0, t1 = float.MaxValue;
			bool hit = Physics2D.Slab(ray.origin.x, ray.direction.x, p.x - h.x, p.x + h.x, ref t0, ref t1)
				&& Physics2D.Slab(ray.origin.y, ray.direction.y, p.y - h.y, p.y + h.y, ref t0, ref t1)
				&& Physics2D.Slab(ray.origin.z, ray.direction.z, p.z - h.z, p.z + h.z, ref t0, ref t1);
			distance = t0;
			return hit;
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit { distance = float.MaxValue };
			// No layer is skipped in this stub, unlike Unity, whose Physics.Raycast without a mask
			// ignores the Ignore Raycast layer.
			foreach (var c in Engine.AllComponents().OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy)) {
				float d;
				if (c.Hit(ray, out d) && d < hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
			}
			return hitInfo.collider != null;
		}
	}
}
