using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// Stage and character select: the controller, a row of worlds (Tutorial, then the stages) with
	/// the bridges between them, an orthographic map camera that pans over them, and the character
	/// corner (spawner, its camera, light, backdrop and unlock particles), the wipes and the kept objects.
	/// </summary>
	static void StageSelect() {
		Kept();

		var select = Obj("STAGESELECT");
		var stageSelect = Add<StageSelect>(select);
		stageSelect.mainMenuSkin = new GUISkin();
		stageSelect.customiseSkin = new GUISkin();
		stageSelect.gameOverSkin = new GUISkin();
		stageSelect.cashInClip = Clip("cash in", 1f);
		Source(select);

		// The map camera: z stays 0 (StageCameraPan pins it, SelectWorld moves it to a world), so
		// it is orthographic and casts its picking rays from a near plane behind the worlds.
		var camera = MainCamera(-3f, -1f, 0f);
		camera.orthographic = true;
		camera.orthographicSize = 5f;
		camera.nearClipPlane = -10f;
		Add<StageCameraPan>(camera.gameObject);
		// The character's hit box for a poke, fixed on screen over the character, behind the worlds.
		var poke = Obj("PokeChara", 0, 0, 0, camera.gameObject);
		poke.transform.localPosition = new Vector3(5f, 1.5f, 5f);
		Add<BoxCollider>(poke).size = new Vector3(6.6f, 4.2f, 1f);

		// Worlds 4 units apart along y = 0; each non-secret stage has a bridge of tiles to the next.
		string[] names = { "Tutorial", "Green Hills", "Saloon", "Trip", "Starfield", "Das Dystopia", "Secret World" };
		for (int i = 0; i < names.Length; i++) {
			float x = -7f + 4f * i;
			var go = Obj(names[i], x, 0, 0);
			go.tag = "StageWorld";
			Add<MeshRenderer>(go);
			Add<SphereCollider>(go).radius = 1.2f;
			var world = Add<StageSelectWorld>(go);
			world.worldName = names[i];
			world.difficulty = i;
			world.distanceToNext = 1000 * i;
			world.blackTexture = Texture("black");
			if (names[i] == "Secret World") {
				world.secret = true;
				Add<ParticleSystem>(Obj("Sparkle", x, 0, 0, go));
				continue;
			}
			var arrow = Obj(names[i] + " Arrow", x, 1.8f, 0);
			world.myArrow = Add<SpriteRenderer>(arrow);
			world.myArrow.enabled = false;
			if (names[i] == "Tutorial") continue;
			var bridge = Obj(names[i] + " Bridge", x + 2f, 0, 0);
			world.myBridge = Add<StageSelectBridge>(bridge);
			world.myBridge.tiles = new GameObject[5];
			for (int t = 0; t < 5; t++) {
				world.myBridge.tiles[t] = Obj(bridge.name + " Tile" + t, x + 1.4f + 0.3f * t, 0, 0, bridge);
				Add<SpriteRenderer>(world.myBridge.tiles[t]).enabled = false;
			}
		}

		// The character corner, away from the map: the spawner, its camera (on in character select), light and backdrop.
		var character = Obj("Character", 0, -30f, 0);
		Add<CharacterSpawner>(character).charSelect = true;
		Source(character, Clip("poke", 0.3f));
		var charCam = Add<Camera>(Obj("CharacterCam", -2f, -29.5f, -6f));
		charCam.enabled = false;
		Add<Light>(Obj("CharacterLight", 0, -28f, -3f));
		Add<MeshRenderer>(Obj("CharBG", 0, -30f, 3f));
		Add<ParticleSystem>(Obj("UnlockedParticle", 0, -30f, 0));

		Wipe("INTROWIPE", false, 0.5f);
		Wipe("OUTROWIPE", false, -0.5f);
	}
}
