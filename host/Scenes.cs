using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene builders, one per level in build order, and the pieces they share. A builder makes
/// only what the scripts of its level look up, with the inspector values they read. Art is a
/// blank placeholder.
/// </summary>
public static partial class Scenes {
	public static readonly string[] Stages = { "Green Hills", "Saloon", "Trip", "Starfield", "Das Dystopia", "Secret World" };
	public static readonly string[] Characters = { "CoolDude", "VictorianChick", "LibertyDude", "KitsuneChick", "Bear", "KnightChick", "DevilDude",
		"NinjaChick", "RichDude", "Rosco", "WizardDude", "PixieChick", "UnityChan", "AlphonseChick", "Kaiju", "SamuraiDude", "Hovertank" };

	public static void RegisterAll() {
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("Tutorial", Tutorial);
		Engine.RegisterScene("StageSelect", StageSelect);
		foreach (string stage in Stages) {
			string name = stage;
			Engine.RegisterScene(name, () => Stage(name));
		}
		RegisterResources();
	}

	// The kit: objects, components and blank art.

	static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null) {
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}
	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
	static AudioClip Clip(string name, float length = 1f) { return new AudioClip { name = name, length = length }; }
	static Texture2D Texture(string name) { return new Texture2D(64, 64) { name = name }; }
	static Material Material(string name) { return new Material { name = name }; }
	static AudioSource Source(GameObject go, AudioClip clip = null) {
		var source = go.AddComponent<AudioSource>();
		source.clip = clip;
		return source;
	}
	static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false) {
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}
	static Rigidbody2D Body(GameObject go, float gravityScale, bool kinematic) {
		var body = go.AddComponent<Rigidbody2D>();
		body.gravityScale = gravityScale;
		body.isKinematic = kinematic;
		body.fixedAngle = true;
		return body;
	}
	static Camera MainCamera(float x, float y, float z) {
		var go = Obj("Main Camera", x, y, z);
		go.tag = "MainCamera";
		return Add<Camera>(go);
	}

	// Shared objects: each scene that uses them holds a copy; their own Awake drops the later ones.

	/// <summary>SocialManager with FBManager beside it, and the Clicker.</summary>
	static void Kept() {
		var social = Obj("SocialManager");
		Add<SocialManager>(social);
		Add<FBManager>(social);
		var clicker = Add<Clicker>(Obj("Clicker"));
		clicker.click = Source(clicker.gameObject, Clip("click", 0.1f));
		clicker.start = Source(clicker.gameObject, Clip("start", 0.5f));
		clicker.cancelClick = Clip("cancel", 0.2f);
	}

	/// <summary>A wipe of bars across the screen (INTROWIPE or OUTROWIPE).</summary>
	static IntroWipe Wipe(string name, bool mainMenu, float barX) {
		var go = Obj(name);
		var wipe = Add<IntroWipe>(go);
		wipe.mainMenu = mainMenu;
		wipe.bars = new GameObject[6];
		for (int i = 0; i < wipe.bars.Length; i++) {
			wipe.bars[i] = Obj(name + " Bar" + i, barX, i * 0.2f, 0, go);
			Add<MeshRenderer>(wipe.bars[i]);
		}
		return wipe;
	}

	/// <summary>AUDIOMANAGER: the stage or tutorial music.</summary>
	static AudioManager Music(string level) {
		var go = Obj("AUDIOMANAGER");
		var music = Add<AudioManager>(go);
		music.intro = Clip(level + " intro", 4f);
		music.loop = Clip(level + " loop", 30f);
		music.introSource = Source(go);
		music.loopSource = Source(go);
		music.loopSource.loop = true;
		return music;
	}

	/// <summary>The prefabs and portraits that Resources.Load names: one per character.</summary>
	static void RegisterResources() {
		foreach (string name in Characters) {
			var root = new GameObject(name);
			var model = Obj("Model", 0, 0, 0, root);
			Add<Animator>(model);
			Add<SkinnedMeshRenderer>(model);
			Add<ParticleSystem>(Obj("Trail", 0, 0, 0, root));
			if (name == "UnityChan") {
				var voice = Add<UnityChanVoice>(model);
				Source(model, Clip("unitychan select"));
				voice.jump = new[] { Clip("jump 1"), Clip("jump 2"), Clip("jump 3") };
				voice.die = new[] { Clip("die 1"), Clip("die 2"), Clip("die 3") };
				voice.highscore = Clip("highscore");
				voice.startRun = Clip("start run");
				var face = Add<FaceUpdate>(model);
				face.animations = new[] { new AnimationClip { name = "smile" }, new AnimationClip { name = "angry" } };
				face.delayWeight = 0.1f;
			}
			Engine.MakePrefab(root);
			Resources.Register("Characters/" + name, root);
			Resources.Register("Portraits/Portrait" + name, Texture("Portrait" + name));
		}
	}
}
