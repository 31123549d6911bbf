using UnityEngine;

public static partial class Scenes {
	/// <summary>The inspector values that differ from stage to stage. Secret World is last, so its unlock view (reached only by skipping a countdown that ends at 0) names itself.</summary>
	class StageSettings {
		public BlockManager.Stage stage;
		public string next;
		public float velocity;
		public bool coinSets, hazards, guideLine, fadingLayers, lightning;
	}

	static StageSettings Settings(string name) {
		switch (name) {
			case "Saloon": return new StageSettings { stage = BlockManager.Stage.Saloon, next = "Trip", velocity = -4.5f, coinSets = true, guideLine = true };
			case "Trip": return new StageSettings { stage = BlockManager.Stage.Trip, next = "Starfield", velocity = -5f, fadingLayers = true };
			case "Starfield": return new StageSettings { stage = BlockManager.Stage.Starfield, next = "Das Dystopia", velocity = -5f, coinSets = true, hazards = true };
			case "Das Dystopia": return new StageSettings { stage = BlockManager.Stage.DasDystopia, next = "Secret World", velocity = -5.5f, coinSets = true, hazards = true, lightning = true };
			case "Secret World": return new StageSettings { stage = BlockManager.Stage.SecretWorld, next = "Secret World", velocity = -6f, coinSets = true, hazards = true };
			default: return new StageSettings { stage = BlockManager.Stage.GreenHills, next = "Saloon", velocity = -4f, guideLine = true };
		}
	}

	/// <summary>
	/// A stage: the block manager with its block prefabs, pool and starting platform, the player on
	/// the platform, the camera with both inputs, the HUD, guide and game-over pieces, coin and
	/// hazard templates, scrolling scenery, the unlock view and the music.
	/// </summary>
	static void Stage(string name) {
		StageSettings settings = Settings(name);
		Material blocksMat = Material("blocks");
		Material failLineMat = Material("failLine");

		// The player first: its FixedUpdate checks the ground before the touch inputs ask for a jump.
		StagePlayer();
		var camera = MainCamera(0, 0, -30);
		var skybox = Add<Camera>(Obj("SkyboxCam", 0, 0, -40));
		var touch = Add<TouchInput>(camera.gameObject);
		touch.touchSkin = new GUISkin();
		touch.enabled = false;
		Add<GestureInput>(camera.gameObject).enabled = false;

		var managerObject = Obj("BlockManager", 22, 0, 0);
		var manager = Add<BlockManager>(managerObject);
		Source(managerObject);
		manager.stage = settings.stage;
		manager.stageImage = Texture(name);
		manager.globalVelocity = settings.velocity;
		manager.failzoneX = 9.9f;
		manager.spawnCoinSet = settings.coinSets;
		manager.maxTimeBeforeCoins = 15f;
		manager.hazardsOn = settings.hazards;
		manager.hazardInterval = 1500;
		manager.hazardStep = 1000;
		manager.guideLineOn = settings.guideLine;
		manager.blockActionSound = Clip("block action", 0.1f);
		manager.hitSound = Clip("block hit", 0.2f);
		manager.slamSound = Clip("slam", 0.2f);
		manager.invalidSound = Clip("invalid", 0.2f);
		manager.explosionSound = Clip("explosion", 1f);
		manager.accumulationLoop = Clip("accumulation", 1f);
		var gameOverParticle = Obj("GameOverParticle");
		Add<ParticleSystem>(gameOverParticle);
		Engine.MakePrefab(gameOverParticle);
		manager.activeBlockGameOverParticle = gameOverParticle;
		manager.blockCollisionParticle = Obj("BlockHitParticle");
		Add<ParticleSystem>(manager.blockCollisionParticle);

		manager.inUseContainer = Obj("INUSE");
		manager.blockPoolContainer = Obj("BLOCKPOOL", 0, -100, 0);
		manager.coinPoolContainer = Obj("COINPOOL", 0, -100, 0);
		var kinds = new[] { Block.BlockType.I, Block.BlockType.L, Block.BlockType.J, Block.BlockType.S, Block.BlockType.Z, Block.BlockType.T, Block.BlockType.O };
		manager.blocks = new GameObject[kinds.Length];
		for (int i = 0; i < kinds.Length; i++) {
			manager.blocks[i] = MakeBlock(kinds[i], blocksMat);
			Engine.MakePrefab(manager.blocks[i]);
			var pooled = MakeBlock(kinds[i], blocksMat);
			pooled.transform.parent = manager.blockPoolContainer.transform;
			pooled.transform.localPosition = Vector3.zero;
		}
		for (int i = 0; i < 4; i++) {
			var start = MakeBlock(Block.BlockType.Starting, blocksMat);
			start.name = "StartingBlock" + i;
			start.transform.position = new Vector3(-20 + 8 * i, -3, 0);
			start.GetComponent<Block>().inUse = true;
			start.GetComponent<Rigidbody2D>().isKinematic = true;
			start.GetComponent<BoxCollider2D>().enabled = true;
			start.transform.parent = manager.inUseContainer.transform;
		}

		var failLine = Obj("BLOCKFAILLINE", 10, 0, 0);
		Add<MeshRenderer>(failLine).material = failLineMat;
		if (settings.guideLine) Add<MeshRenderer>(Obj("GuideLine", 0, -100, 0.25f));
		StageHud();
		StageScenery(settings, blocksMat, failLineMat, skybox);
		StageUnlockView(settings.next);

		var fps = Add<FPSCounter>(Obj("FPSCounter"));
		fps.skin = new GUISkin();
		var bound = Obj("Bound", 0, -20, 0);
		Box(bound, 200, 2, true);
		Music(name);
		Kept();
	}

	/// <summary>
	/// The player on the starting platform: body, ground check, the death collider in front and above,
	/// the particle trail and the selected character. The spawner is made first so that it spawns the
	/// character (with its Animator) before the player starts; the player is made before the blocks so
	/// that its death collider hears a slammed block before the block gives up control (the whoops
	/// achievement).
	/// </summary>
	static void StagePlayer() {
		var spawnerObject = Obj("CharacterSpawner", -15.7f, -1.1f, 0);
		Add<CharacterSpawner>(spawnerObject);
		var go = Obj("PlayerCharacter", -16, -1.5f, 0);
		go.tag = "Player";
		spawnerObject.transform.parent = go.transform;
		Body(go, 4f, false);
		Box(go, 1, 2);
		var pc = Add<PlayerCharacter>(go);
		pc.jumpForce = 700f;
		pc.jumpHoldTime = 0.25f;
		pc.groundCheck = Obj("GroundCheck", -16, -2.6f, 0, go).transform;
		pc.jumpClip = Clip("jump", 0.3f);
		pc.groundedClip = Clip("land", 0.2f);
		pc.jumpSound = Source(go);
		pc.coinSound = Source(go, Clip("coin", 0.3f));
		pc.dieSound = Source(go, Clip("die", 1f));
		var death = Obj("DeathCollider", -15.7f, -1.3f, 0, go);
		Box(death, 0.5f, 2f);
		Add<DeathCollider>(death);
		Add<ParticleSystem>(Obj("PlayerParticleTrail", -16.5f, -1.5f, 0, go));

		var text = Obj("CoinPickupText", -16, 0.5f, 0);
		Add<TextMesh>(text);
		var pickup = Add<CoinPickupText>(text);
		pickup._outline = Add<TextMesh>(Obj("Outline", -16, 0.5f, 0.01f, text));
		Add<ParticleSystem>(text);
		pc.coinPickupText = text;
	}

	/// <summary>
	/// A block of a kind, on the Block layer and tagged Block, with its colliders off until a slam. I,
	/// O and Starting have one box on themselves; the others have one child box per row of cells.
	/// </summary>
	static GameObject MakeBlock(Block.BlockType type, Material material) {
		var go = Obj(type + "Block");
		go.tag = "Block";
		go.layer = 8;
		Body(go, 0f, false);
		Add<MeshRenderer>(go).sharedMaterial = material;
		var block = Add<Block>(go);
		block.type = type;
		switch (type) {
			case Block.BlockType.I: Box(go, 4, 1).enabled = false; break;
			case Block.BlockType.O: Box(go, 2, 2).enabled = false; break;
			case Block.BlockType.Starting: Box(go, 8, 1).enabled = false; break;
			case Block.BlockType.L: block.colliders = new[] { Part(go, 0, 0, 3), Part(go, 1, 1, 1) }; break;
			case Block.BlockType.J: block.colliders = new[] { Part(go, 0, 0, 3), Part(go, -1, 1, 1) }; break;
			case Block.BlockType.T: block.colliders = new[] { Part(go, 0, 0, 3), Part(go, 0, 1, 1) }; break;
			case Block.BlockType.S: block.colliders = new[] { Part(go, -0.5f, 0, 2), Part(go, 0.5f, 1, 2) }; break;
			case Block.BlockType.Z: block.colliders = new[] { Part(go, 0.5f, 0, 2), Part(go, -0.5f, 1, 2) }; break;
		}
		return go;
	}

	/// <summary>One row of a compound block: a child box one cell high, off until a slam.</summary>
	static GameObject Part(GameObject block, float x, float y, float width) {
		var part = Obj("Collider", x, y, 0, block);
		part.layer = 8;
		Box(part, width, 1).enabled = false;
		Add<BlockCompoundCollider>(part);
		return part;
	}

	/// <summary>The GUI managers, both score text roots, the guide, the highscore text and the intro wipe.</summary>
	static void StageHud() {
		var gui = Add<GUIManager>(Obj("GUIManager"));
		gui.mainHUDSkin = new GUISkin();
		gui.gameOverSkin = new GUISkin();
		gui.fadeTextureBlack = Texture("black");
		gui.fadeTextureWhite = Texture("white");
		gui.pointTextures = new[] { Texture("point0"), Texture("point1"), Texture("point2"), Texture("point3") };
		foreach (string root in new[] { "GUITEXT", "GUITEXTLARGE" }) {
			var go = Obj(root);
			Add<GUIText>(Obj("ScoreText", 0.05f, 0.95f, 0, go));
			Add<GUIText>(Obj("CoinText", 0.9f, 0.95f, 0, go));
		}
		var guide = Obj("Guide", 0, 8, 0);
		Add<Guide>(guide).guideStyle = new GUIStyle("Guide");
		Source(guide, Clip("type", 0.05f));
		var highscore = Obj("HighscoreText", -50, 6, 1);
		Add<NewHighscoreText>(highscore);
		Source(highscore, Clip("new highscore", 1f));
		Add<ParticleSystem>(highscore);
		Wipe("INTROWIPE", false, 0.5f);
	}

	/// <summary>
	/// Props in their pool, the coin and hazard templates, ground and background tiles in leapfrogging
	/// pairs, the hue controller with the skybox camera, and lightning where the stage has it.
	/// </summary>
	static void StageScenery(StageSettings settings, Material blocksMat, Material failLineMat, Camera skybox) {
		var props = Obj("PROPPOOL", 200, 0, 0);
		for (int i = 0; i < 8; i++) {
			var prop = Obj("Prop" + i, 200, -8 + (i % 4) * 2, 30, props);
			Add<MeshRenderer>(prop);
			var p = Add<BackgroundProp>(prop);
			p.bigProp = i >= 6;
			p.myZ = p.bigProp ? 60 : 30;
		}

		var coin = Obj("Coin", 100, 100, 100);
		coin.tag = "Coin";
		Body(coin, 0f, false);
		Box(coin, 1, 1, true);
		var coinScript = Add<Coin>(coin);
		coinScript.mesh = Obj("CoinMesh", 100, 100, 100, coin);
		Add<MeshRenderer>(coinScript.mesh);
		coinScript.smallCoinMat = Material("small coin");
		coinScript.bigCoinMat = Material("big coin");

		var hazard = Obj("Hazard", 100, -100, 0);
		hazard.tag = "Hazard";
		Body(hazard, 0f, false);
		Box(hazard, 1, 1, true);
		Add<HazardBlock>(hazard).speedScale = 2f;
		Add<ParticleSystem>(hazard);

		var ground1 = Add<ScrollingGround>(Obj("Ground1", 0, -12, 5));
		var ground2 = Add<ScrollingGround>(Obj("Ground2", 100, -12, 5));
		ground1.partner = ground2.gameObject;
		ground2.partner = ground1.gameObject;
		var background1 = Add<ScrollingBackground>(Obj("Background1", 0, 0, 80));
		var background2 = Add<ScrollingBackground>(Obj("Background2", 152.5f, 0, 80));
		background1.partner = background2.gameObject;
		background2.partner = background1.gameObject;
		background1.speedScale = background2.speedScale = 0.5f;

		if (settings.fadingLayers) {
			var fader = Add<BackgroundController>(Obj("BackgroundController"));
			fader.flowerMat = Material("flowers");
			fader.pulseMat = Material("pulse");
			fader.sunMat = Material("sun");
			fader.starsMat = Material("stars");
			fader.planesMat = Material("planes");
			fader.blocksMat = blocksMat;
			fader.failLineMat = failLineMat;
			fader.skyboxCam = skybox;
			fader.switchDelay = 10;
			fader.colourShiftRate = 1f;
		} else {
			var hue = Add<BackgroundController1>(Obj("BackgroundController1"));
			hue.blocksMat = blocksMat;
			hue.failLineMat = failLineMat;
			hue.switchDelay = 10;
			hue.colourShiftRate = 1f;
		}

		if (settings.lightning) {
			var bolt = Obj("Lightning", 0, 10, 60);
			var lightning = Add<Lightning>(bolt);
			lightning.renderer = Add<SpriteRenderer>(bolt);
			lightning.timeToFlash = 5f;
			Source(bolt, Clip("thunder", 2f));
		}
	}

	/// <summary>The unlock view: its camera and script start disabled; its world is named after the level it unlocks.</summary>
	static void StageUnlockView(string next) {
		var go = Obj("StageUnlockCamera", 0, 200, -10);
		var view = Add<Camera>(go);
		view.enabled = false;
		Source(go, Clip("unlock", 2f));
		Add<ParticleSystem>(go);
		var world = Obj(next, 0, 200, 0, go);
		Add<MeshRenderer>(world);
		var rotating = Add<RotatingWorld>(world);
		rotating.enabled = false;
		var unlock = Add<StageUnlock>(go);
		unlock.zaWorldo = rotating;
		unlock.unlockSkin = new GUISkin();
		unlock.enabled = false;
	}
}
