using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// The tutorial run: the player stays at x -15 while StartingBlocks (the ground, its trigger
	/// messages and coins) scrolls left at the blocks' speed: the greeting, coins, a gap to jump,
	/// THE POWER OF BLOCKS, the block lesson (blockactivate), then finish. The manager at x 20
	/// spawns pooled blocks; Bound lies below the screen.
	/// </summary>
	static void Tutorial() {
		// The player first: its FixedUpdate checks the ground before the touch input asks for a jump.
		TutorialPlayer();
		var camera = MainCamera(0, 0, -25);
		Add<TutorialGestureInput>(camera.gameObject).enabled = false;
		Add<GUIManager>(Obj("GUIManager")).enabled = false;

		Kept();
		Music("Tutorial");
		Wipe("INTROWIPE", false, 0.5f);
		Obj("BLOCKFAILLINE");
		Box(Obj("Bound", 0, -18), 200, 2, true);

		var guideObject = Obj("Guide", -17, 8, 0);
		var guide = Add<TutorialGuide>(guideObject);
		guide.guideStyle = new GUIStyle("Guide");
		guide.focusStyle = new GUIStyle("Focus");
		Source(guideObject, Clip("letter", 0.05f));

		TutorialManager();
		TutorialGround();
	}

	/// <summary>The block manager at the spawn side with its pools, sounds and the seven block prefabs.</summary>
	static void TutorialManager() {
		var go = Obj("TutorialBlockManager", 20, 0, 0);
		var manager = Add<TutorialBlockManager>(go);
		Source(go);
		manager.failzoneX = 10;
		manager.inUseContainer = Obj("BlocksInUse");
		manager.blockPoolContainer = Obj("BlockPool", 100, 100, 0);
		manager.blockCollisionParticle = Obj("BlockCollisionParticle");
		Add<ParticleSystem>(manager.blockCollisionParticle);
		manager.blockActionSound = Clip("block action", 0.1f);
		manager.hitSound = Clip("block hit", 0.2f);
		manager.slamSound = Clip("block slam", 0.2f);
		manager.invalidSound = Clip("invalid", 0.2f);
		manager.explosionSound = Clip("explosion", 1f);
		var explosion = Obj("BlockExplosion");
		Add<ParticleSystem>(explosion);
		Engine.MakePrefab(explosion);
		manager.activeBlockGameOverParticle = explosion;

		// Cells in block units around the turning point; I and O are one box, the rest one box a cell.
		manager.blocks = new[] {
			BlockPrefab(TutorialBlock.BlockType.I, 0.5f, 0, 4, 1),
			BlockPrefab(TutorialBlock.BlockType.L, -1, 0, 0, 0, 1, 0, 1, 1),
			BlockPrefab(TutorialBlock.BlockType.J, -1, 0, 0, 0, 1, 0, -1, 1),
			BlockPrefab(TutorialBlock.BlockType.S, -1, 0, 0, 0, 0, 1, 1, 1),
			BlockPrefab(TutorialBlock.BlockType.Z, -1, 1, 0, 1, 0, 0, 1, 0),
			BlockPrefab(TutorialBlock.BlockType.T, -1, 0, 0, 0, 1, 0, 0, 1),
			BlockPrefab(TutorialBlock.BlockType.O, 0.5f, 0.5f, 2, 2)
		};
	}

	/// <summary>
	/// A block prefab: I and O get one box (centre x, y, width, height), the others a child cell
	/// per x, y pair. Colliders stay off until a slam; no gravity, the blocks keep their lane.
	/// </summary>
	static GameObject BlockPrefab(TutorialBlock.BlockType type, params float[] cells) {
		var go = Obj(type + "Block");
		go.tag = "Block";
		go.layer = 8;
		Body(go, 0, false);
		var block = Add<TutorialBlock>(go);
		block.type = type;
		if (type == TutorialBlock.BlockType.I || type == TutorialBlock.BlockType.O) {
			var box = Box(go, cells[2], cells[3]);
			box.offset = new Vector2(cells[0], cells[1]);
			box.enabled = false;
		} else {
			block.colliders = new GameObject[cells.Length / 2];
			for (int i = 0; i < block.colliders.Length; i++) {
				var cell = Obj("Cell" + i, cells[2 * i], cells[2 * i + 1], 0, go);
				cell.layer = 8;
				Box(cell, 1, 1).enabled = false;
				Add<TutorialBlockCompoundCollider>(cell);
				block.colliders[i] = cell;
			}
		}
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>The runner at x -15: body, feet box, ground check, the death box in front, trail, sounds, pause styles.</summary>
	static void TutorialPlayer() {
		var go = Obj("PlayerCharacter", -15, -0.5f, 0.5f);
		go.tag = "Player";
		// A tap jumps about 3.5 units high for 0.75 s; held, the 50 units/s² lift stays under gravity.
		Body(go, 6, false);
		Box(go, 1, 2);
		var player = Add<TutorialPlayerCharacter>(go);
		player.jumpForce = 1000;
		player.groundCheck = Obj("GroundCheck", -15, -1.6f, 0.5f, go).transform;
		var model = Obj("Model", -15, -1.5f, 0.5f, go);
		Add<Animator>(model);
		Add<SkinnedMeshRenderer>(model);
		var death = Obj("DeathCollider", -14.7f, -0.35f, 0.5f, go);
		Box(death, 1, 1.3f);
		Add<TutorialDeathCollider>(death);
		Add<ParticleSystem>(Obj("PlayerParticleTrail", -15.5f, -1, 0.5f, go));

		player.jumpClip = Clip("jump", 0.3f);
		player.groundedClip = Clip("land", 0.2f);
		player.jumpSound = Source(go);
		player.coinSound = Source(go, Clip("coin", 0.3f));
		player.dieSound = Source(go, Clip("die", 1f));
		player.pauseBackground = new GUIStyle("PauseBackground");
		player.quitButton = new GUIStyle("QuitButton");
		player.pauseButton = new GUIStyle("PauseButton");

		var text = Obj("CoinPickupText");
		Add<TextMesh>(text);
		var pickup = Add<CoinPickupText>(text);
		pickup._outline = Add<TextMesh>(Obj("Outline", 0, 0, 0.1f, text));
		Add<ParticleSystem>(Obj("Sparkle", 0, 0, 0, text));
		player.coinPickupText = text;
	}

	/// <summary>
	/// StartingBlocks at x -45, with the trigger messages and coins at offsets from its x: ground
	/// (top y -1.5) to offset 43, a gap of 1.5 to jump, ground again to 65. It stops at
	/// blockactivate at x -65, the ground's end then mid-screen, short of the blocks' lane at x 11
	/// to 16; a retry's checkpoint (never left of -51) lies before the gap.
	/// </summary>
	static void TutorialGround() {
		var go = Obj("StartingBlocks", -45, 0, 0);
		go.tag = "Block";
		go.layer = 8;
		var block = Add<TutorialBlock>(go);
		block.type = TutorialBlock.BlockType.Starting;
		block.inUse = true;
		Box(go, 43, 10).offset = new Vector2(21.5f, -6.5f);
		var far = Obj("Ground", -45 + 44.5f, 0, 0, go);
		far.layer = 8;
		Box(far, 20.5f, 10).offset = new Vector2(10.25f, -6.5f);

		Trigger(go, "GRAB THE COINS!", 33);
		for (int i = 0; i < 3; i++) {
			var coin = Obj("Coin", -45 + 35 + i, -0.5f, 0, go);
			coin.tag = "Coin";
			Box(coin, 1, 1, true);
			Add<TutorialCoin>(coin).mesh = Obj("Mesh", coin.transform.position.x, -0.5f, 0, coin);
		}
		Trigger(go, "TAP THE LEFT SIDE TO JUMP!", 40);
		Trigger(go, "THE POWER OF BLOCKS! :D", 47);
		Trigger(go, "blockactivate", 50);
		Trigger(go, "finish", 58);
	}

	/// <summary>A TutTrigger named by its guide message, a tall box at the offset along StartingBlocks.</summary>
	static void Trigger(GameObject startingBlocks, string message, float offset) {
		var go = Obj(message, startingBlocks.transform.position.x + offset, 0, 0, startingBlocks);
		go.tag = "TutTrigger";
		Box(go, 1, 40, true);
	}
}
