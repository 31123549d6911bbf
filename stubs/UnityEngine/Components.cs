// Stand-in for the engine's rendering, audio, animation and camera components: they keep the state set on them; played sounds print their clip.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Fixed at 1280 by 720 and writable here, unlike Unity, where Screen.width and Screen.height
	/// are read-only and give the real window size.
	/// </summary>
	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public class Texture : Object {
		public int width, height;
	}
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// ReadPixels and Apply do nothing in this stub, so the texture never holds pixels; in
		/// Unity they copy screen pixels into it and upload them.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}
	public enum TextureFormat { RGB24, ARGB32 }

	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component {
		public bool enabled = true;
		private Material _shared = new Material(), _own;
		/// <summary>The renderer's own copy of its shared material, made on first use, as the engine does.</summary>
		public Material material {
			get {
				if (_own == null) _own = new Material { color = _shared.color, mainTexture = _shared.mainTexture, name = _shared.name };
				return _own;
			}
			set { _shared = _own = value; }
		}
		public Material sharedMaterial { get { return _own ?? _shared; } set { _shared = value; _own = null; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer {
		public Color color = Color.white;
	}

	public class GUIText : Behaviour {
		public string text = "";
		public Color color = Color.white;
	}
	public class GUITexture : Behaviour {
		public Texture texture;
		public Color color = Color.white;
	}
	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
	}

	public class AudioClip : Object {
		public float length;
	}
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>Each sound played prints a line naming its clip.</summary>
		public void Play() { isPlaying = true; Heard(clip); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { Heard(clip); }
		private static void Heard(AudioClip clip) { if (clip != null) Debug.Log("sound: " + clip.name); }
	}
	public static class AudioListener {
		public static float volume = 1f;
	}

	public class Animator : Behaviour {
		private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
		public string state { get; private set; }
		/// <summary>For the host: the parameters and layer weights (layerN) set so far.</summary>
		public IEnumerable<KeyValuePair<string, object>> Parameters { get { return _parameters; } }
		public void SetBool(string name, bool value) { _parameters[name] = value; }
		public void SetFloat(string name, float value) { _parameters[name] = value; }
		public void SetLayerWeight(int layer, float weight) { _parameters["layer" + layer] = weight; }
		/// <summary>
		/// Every CrossFade overload sets the state at once and ignores the transition time, layer
		/// and start time, while Unity blends into the state over the transition.
		/// </summary>
		public void CrossFade(string stateName, float transition) { state = stateName; }
		public void CrossFade(string stateName, float transition, int layer) { state = stateName; }
		public void CrossFade(string stateName, float transition, int layer, float normalizedTime) { state = stateName; }
		internal override Component CloneComponent() {
			var a = (Animator)base.CloneComponent();
			typeof(Animator).GetField("_parameters", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(a, new Dictionary<string, object>(_parameters));
			return a;
		}
	}
	public class AnimationClip : Object { }

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Light : Behaviour {
		public Color color = Color.white;
	}

	/// <summary>A pinhole camera looking along +z from its position; an orthographic one (half height orthographicSize) casts its rays from its near plane.</summary>
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public Color backgroundColor;
		public static Camera main {
			get {
				return Engine.AllComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera" && c.gameObject.activeInHierarchy);
			}
		}
		private float Focal { get { return Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }
		/// <summary>
		/// Both conversions here ignore the camera's rotation, unlike Unity, which uses the
		/// camera's full transform.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 d = p - transform.position;
			if (orthographic) return new Vector3(Screen.width / 2f + d.x * Screen.height / 2f / orthographicSize, Screen.height / 2f + d.y * Screen.height / 2f / orthographicSize, d.z);
			float f = Focal;
			return new Vector3(Screen.width / 2f + d.x * f / d.z, Screen.height / 2f + d.y * f / d.z, d.z);
		}
		public Ray ScreenPointToRay(Vector3 screen) {
			if (orthographic) {
				float u = orthographicSize / (Screen.height / 2f);
				return new Ray(transform.position + new Vector3((screen.x - Screen.width / 2f) * u, (screen.y - Screen.height / 2f) * u, nearClipPlane), Vector3.forward);
			}
			float f = Focal;
			return new Ray(transform.position, new Vector3((screen.x - Screen.width / 2f) / f, (screen.y - Screen.height / 2f) / f, 1f));
		}
	}
}
