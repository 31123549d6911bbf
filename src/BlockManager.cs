/*
 * Runs the play loop of a side-scrolling stage. Start reads saved progress and the stage's
 * leaderboard high score, places the fail line and turns on the chosen input, and it sets started
 * only after a half-second wait. From then on, Update adds score over time, spawns one falling
 * block at a time, drops coins and hazards on timers and score marks, and raises the scroll speed
 * as the score climbs. Speed is kept in globalVelocity and copied by UpdateBlockVelocities into
 * static velocity fields on the moving classes, while _backupGlobalVelocity holds the speed to
 * return to after a jump boost. Blocks, coins, hazards and props are pooled: spawn methods take a
 * pooled child or instantiate one, reparent it under inUseContainer, and the Return methods move
 * it back.
 */
using UnityEngine;
using System.Collections;

public class BlockManager : MonoBehaviour {
	public enum Stage {
		GreenHills,
		Saloon,
		Trip,
		Starfield,
		DasDystopia,
		SecretWorld
	};
	/// <summary>
	/// Selects the leaderboard IDs in Start and the stage-specific speed rules in Update for Trip,
	/// DasDystopia and SecretWorld.
	/// </summary>
	public Stage stage = Stage.GreenHills;
	public Texture2D stageImage = null;
	public bool gameOver = false;
	public bool started = false;
	public GameObject inUseContainer = null;
	
	public enum GameMode {
		Default,
		Frozen
	}
	public GameMode mode = GameMode.Default;
	/// <summary>
	/// While set, score-based speed-ups and the Trip toggle are skipped, so they never stack on
	/// boosted speed; it is cleared when the eased return finishes or by InstantJumpSpeedBoostOff.
	/// </summary>
	private bool _jumpBoosting = false;
	
	private static BlockManager _instance = null;
	
	public GameObject activeBlock = null;
	public GameObject[] blocks;
	public GameObject blockPoolContainer;
	public GameObject failZoneBlock;
	public int blocksUsedThisRound = 0;
	
	private GameObject _guideLine;
	public bool 		guideLineOn = false;
	/// <summary>
	/// When true the guide line sits below the active block instead of above it; SpawnNewBlock
	/// clears it for each new block.
	/// </summary>
	public bool guideLineIBlockSpecialCase = false;
	public GameObject blockCollisionParticle;
	
	/// <summary>
	/// Accumulates frame time toward timeToScoreUp and is reset to zero on each score tick.
	/// </summary>
	private float _time = 0;
	public int _score = 0;
	private bool _newHighScoreSet = false;
		
	//Speed up vars
	public float globalVelocity = -1f;
	/// <summary>
	/// Speed without any jump boost; score speed-ups lower both values, so a boost that ends
	/// returns to the raised speed.
	/// </summary>
	private float _backupGlobalVelocity = -1f;
	public int blockSpawnHeightVariance = 3;
	/// <summary>
	/// A block spawns only while this and readyToSpawnBlock are both true.
	/// </summary>
	public bool failZoneFree = true;
	public bool readyToSpawnBlock = true;
	public bool rateSlowed = false;
	/// <summary>
	/// With the defaults, 10 points are added each time 0.1 s has passed, about 100 points per
	/// second; any overshoot past 0.1 s is dropped on reset.
	/// </summary>
	public float timeToScoreUp = 0.1f;
	public int scoreUpValue = 10;
	
	private float _okScoreToBeat = 2000;
	/// <summary>
	/// -1 until Start runs, -2 when no usable leaderboard score exists; only a positive value
	/// enables the in-run new-highscore text.
	/// </summary>
	public int highScore = -1;
	/// <summary>
	/// Each time the score passes this mark, speed grows by scoreIncreaseSpeed and the mark moves
	/// up by scoreIncreaseStep; with the defaults, -1 becomes -1.4 at 1000, with the next step at
	/// 2000.
	/// </summary>
	public int scoreSpeedIncreaseThreshold = 1000;
	public int scoreIncreaseStep = 1000;
	public float scoreIncreaseSpeed = 0.4f;
	
	/// <summary>
	/// Once passed, steps halve in size and double in spacing, so the defaults become 0.2 every
	/// 2000 points.
	/// </summary>
	public int scoreToSlowdownRate = 6000;
	
	public int okLeaderboardID = -1;
	public string googleLeaderboardID = "";
	
	public bool okConnected = false;
	
	private GameObject failzoneLine;
	public float failzoneX = -6f;
	
	//coins etc
	public bool spawnCoinSet = false;
	public GameObject coinPoolContainer;
	public int coinsCollectedThisRound = 0;
	public int coins = 0;
	public float maxTimeBeforeCoins = 20.0f;
	private float _coinTimer = 0;
	/// <summary>
	/// Delay before the next coin drop; the first is the full maxTimeBeforeCoins, later ones a
	/// random value from 10 up to it.
	/// </summary>
	private float _timeBeforeCoins = 0;
	
	public bool hazardsOn = false;
	/// <summary>
	/// Score mark for the next hazard; it rises by hazardStep after each spawn, so with the
	/// defaults hazards come at 1000, 1500, 2000 and so on.
	/// </summary>
	public int hazardInterval = 1000;
	public int hazardStep = 500;
	public int hazardsToSpawn = 1;
	
	public GameObject propPoolContainer;
	
	//SFX etc
	public AudioClip blockActionSound = null;
	public AudioClip hitSound = null;
	public AudioClip slamSound = null;
	public AudioClip invalidSound = null;
	public AudioClip explosionSound = null;
	public AudioClip accumulationLoop = null;
	public GameObject activeBlockGameOverParticle;
	
	public int numberObjectsInstantiated = 0;
	//distance
	private GUIText _instText;
	public int distance = 0;
	public int progress = 0;
	public int finalDist = 0;
	public bool unlockedNewWorld = false;
	public int totalDist;
	
	private bool _psychTrip = false;
	private bool _psychSlow = false;
	private bool _monoInitialBoost = false;
	
	/// <summary>
	/// Makes only the first friend-score result produce a popup.
	/// </summary>
	private bool _displayedScorePopup = false;
	
	private GCScore friendScore = null;
	private bool friendTextDone = false;
	/// <summary>
	/// Kept out of Unity serialization, so it starts false in every scene.
	/// </summary>
	[System.NonSerialized] 
	public bool speedDecreasing = false;
	
	private void Awake() {
		_instance = this;
	}
	
	IEnumerator Start () {
		// Time scale persists across scene loads, so it is reset to normal before play begins.
		Time.timeScale = 1f;
		
		if (stage == Stage.GreenHills) {
			okLeaderboardID = 1378;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_GREEN_HILLS";
		} else if (stage == Stage.Saloon) {
			okLeaderboardID = 1379;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_SALOON";
		} else if (stage == Stage.Trip) {
			okLeaderboardID = 1380;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_TRIP";
		} else if (stage == Stage.Starfield) {
			okLeaderboardID = 1381;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_STARFIELD";
		} else if (stage == Stage.DasDystopia) {
			okLeaderboardID = 1382;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_DAS_DYSTOPIA";
		} else if (stage == Stage.SecretWorld) {
			okLeaderboardID = 2535;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_SECRET_WORLD";
		}
				
		string stageName = Application.loadedLevelName;
		// Progress is stored per scene name and defaults to 0 when absent; the remaining distance
		// is clamped, so total 5000 with progress 6200 gives 0, not -1200.
		progress = PlayerPrefs.GetInt("Progress" + stageName);
		totalDist = PlayerPrefs.GetInt("DistanceToNext" + stageName);
		distance = totalDist - progress;
		if (distance < 0) {
			distance = 0;
		}
		
		// A negative cached leaderboard score is treated as unavailable: highScore becomes -2 and
		// okConnected is cleared, which disables the friend-score request and the new-highscore
		// text.
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			okConnected = true;
			highScore = SocialManager.levelHighscores[googleLeaderboardID];
			if (highScore < 0) {
				okConnected = false;
				highScore = -2;
			}
		} else {
			highScore = -2;
			okConnected = false;
		}	
		
		propPoolContainer = GameObject.Find("PROPPOOL");
		SpawnFirstProps();
		
		// Everything below runs half a second later; Update does nothing until started is set.
		yield return new WaitForSeconds(0.5f);
		failzoneLine = GameObject.Find("BLOCKFAILLINE");
		
		if (mode == GameMode.Frozen) {
			failzoneX -= 7.5f;
		}
		// The line sits 0.1 to the right of failzoneX and is faded out almost at once;
		// ShowFailLine brings it back.
		failzoneLine.transform.position = new Vector3(failzoneX + 0.1f, 0, 0);
		LeanTween.alpha(failzoneLine, 0f, 0.01f);
		StartCoroutine(GameObject.Find ("INTROWIPE").GetComponent<IntroWipe>().MainGameWipe());
		
		// Update can run from now on.
		started = true;
		
		//ACTIVATE ACCORDING TO PREFS
		if (PlayerPrefs.GetString ("ControlStyle") == "Gestures") {
			Camera.main.GetComponent<GestureInput>().enabled = true;
		} else {
			Camera.main.GetComponent<TouchInput>().enabled = true;
		}
		StartCoroutine(AudioManager.Instance.IntroThenLoopMusic());
		GUIManager.Instance.RevealPause();
		GameObject.Find ("PlayerCharacter").GetComponent<PlayerCharacter>().alive = true;
		
		// Pushes the starting speed to the static velocity fields before anything moves.
		UpdateBlockVelocities();
		
		coins = PlayerPrefs.GetInt("Coins");
		
		_timeBeforeCoins = maxTimeBeforeCoins;
		
		failZoneFree = true;
		readyToSpawnBlock = true;
		if (guideLineOn) {
			_guideLine = GameObject.Find("GuideLine");
		}
		// Captured here so the backup matches the inspector speed, including any Frozen-mode
		// changes.
		_backupGlobalVelocity = globalVelocity;
		
		if (okConnected) {
			SocialManager.GetFriendBestScore(stageName, googleLeaderboardID);
		}
	}
	
	/// <summary>
	/// The flag is set before the value is checked, so even a -1 result blocks later popups. A -13
	/// result shows the player's own high score, if it is positive, and any other value is shown as
	/// the friend's score.
	/// </summary>
	public void DisplayFriendBestScore(int bestScore, string friendName) {
		if (!_displayedScorePopup) {
			_displayedScorePopup = true;
			if (bestScore == -1) {
				//something went wrong
				return;
			} else if (bestScore != -13) {
				string toDisplay = friendName + " has the high score of " + bestScore;
				Guide.Instance.DrawText(toDisplay.ToUpper(), false);
				friendTextDone = true;
			} else if (bestScore == -13) {
				if (highScore > 0) {
					string toDisplay = "You have the highscore of " + highScore;
					Guide.Instance.DrawText(toDisplay.ToUpper(), false);
				}
				friendTextDone = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!started || gameOver) {
			return;
		}
		
		// The fail zone counts as free again once that block's x drops below 10.
		if (failZoneBlock != null) {
			if (failZoneBlock.transform.position.x < 10) {
				failZoneFree = true;
			}
		}
		
		// readyToSpawnBlock stays false until ReadyToSpawnBlock is called, so only one block is
		// active at a time.
		if (failZoneFree && readyToSpawnBlock) {
			SpawnNewBlock();
			readyToSpawnBlock = false;
		}
		
		_time += Time.deltaTime;
		if (_time >= timeToScoreUp) {
			_time = 0;
			_score += scoreUpValue;
		}
		
		_coinTimer += Time.deltaTime;
		// The timer is reset inside the spawn methods, not here.
		if (_coinTimer >= _timeBeforeCoins) {
			if (spawnCoinSet) {
				SpawnNewCoinSet();
			} else {
				SpawnSingleCoin();
			}
		}
		
		if (activeBlock != null && guideLineOn && !guideLineIBlockSpecialCase) {
			_guideLine.transform.position = new Vector3(activeBlock.transform.position.x,
				activeBlock.transform.position.y + 0.5f,
				0.25f);
		} else if (activeBlock != null && guideLineOn && guideLineIBlockSpecialCase) {
			_guideLine.transform.position = new Vector3(activeBlock.transform.position.x,
				activeBlock.transform.position.y - 0.5f,
				0.25f);
		}
					
		// Runs once per round because rateSlowed is never cleared here.
		if (!rateSlowed && _score > scoreToSlowdownRate) {
			scoreIncreaseSpeed /= 2;
			scoreIncreaseStep *= 2;
			rateSlowed = true;
		}

		// On Trip, this fires once per speed level, after the score passes a third of the current
		// threshold, and it alternates between dividing the speed by 3 and doubling it. For
		// example, -3 becomes -1 on one toggle and -2 on the next; each score speed-up clears
		// _psychTrip so it can fire again.
		if (!_jumpBoosting && stage == Stage.Trip && !_psychTrip && _score > scoreSpeedIncreaseThreshold/3) {
			if (_psychSlow) {
				globalVelocity *= 2;
				_backupGlobalVelocity *= 2;
				_psychSlow = false;
			}
			else {
				globalVelocity /= 3;
				_backupGlobalVelocity /= 3;
				_psychSlow = true;
			}
			UpdateBlockVelocities();
			_psychTrip = true;
		}
		
		// One hazard per crossing; raising the interval stops a repeat on the next frame.
		if (hazardsOn && _score > hazardInterval) {
			SpawnNewHazardSet();
			hazardInterval += hazardStep;
		}
		
		// Eases the speed back toward the backup after a jump boost: each frame closes ten times
		// deltaTime of the gap, so at 60 fps about a sixth of the remaining difference. Velocities
		// are negative, so the backup is the larger value and the loop ends once the speed has
		// risen to within 0.01 of it, where it snaps, since the shrinking steps would stall a few
		// float steps short. The blocks, coins and scenery follow each step.
		if (speedDecreasing) {
			if (globalVelocity < _backupGlobalVelocity - 0.01f) {
				globalVelocity += (_backupGlobalVelocity - globalVelocity) * 10 * Time.deltaTime;
			} else {
				speedDecreasing = false;
				_jumpBoosting = false;
				globalVelocity = _backupGlobalVelocity;
			}
			UpdateBlockVelocities();
		}
		
		if (!_jumpBoosting && _score > scoreSpeedIncreaseThreshold) {
			globalVelocity -= scoreIncreaseSpeed;
			_backupGlobalVelocity -= scoreIncreaseSpeed;
			scoreSpeedIncreaseThreshold += scoreIncreaseStep;
			_psychTrip = false;

			// Hazards get the unscaled speed only when a speed-up happens.
			HazardBlock.velocity = globalVelocity;
			UpdateBlockVelocities();
			
			// The first speed-up on these stages also changes later steps: 0.25 on DasDystopia,
			// and 0 on SecretWorld, which keeps the speed fixed after that.
			if (stage == Stage.DasDystopia && !_monoInitialBoost) {
				_monoInitialBoost = true;
				scoreIncreaseSpeed = 0.25f;
			} else if (stage == Stage.SecretWorld && !_monoInitialBoost) {
				_monoInitialBoost = true;
				scoreIncreaseSpeed = 0.0f;
			}
		}
		
		// The highscore text appears at most once per round.
		if (okConnected && highScore > 0 && !_newHighScoreSet && _score > highScore) {
			GameObject.Find ("HighscoreText").GetComponent<NewHighscoreText>().ShowText();
			_newHighScoreSet = true;
		}
	}
	
	/// <summary>
	/// Props move at 0.7 and ground and background at 0.55 of block speed, so a speed of -2 gives
	/// -1.4 and -1.1 for a parallax effect.
	/// </summary>
	public void UpdateBlockVelocities() {
		Block.velocity = globalVelocity;
		Coin.velocity = globalVelocity;
		BackgroundProp.velocity = globalVelocity * 0.7f;
		ScrollingGround.velocity = globalVelocity * 0.55f;
		ScrollingBackground.velocity = globalVelocity * 0.55f;
	}

	/// <summary>
	/// Resetting first restores the unboosted speed, so the backup taken below never includes an
	/// earlier boost; the boost then adds 2 units of leftward speed.
	/// </summary>
	public void JumpSpeedBoostOn() {
		InstantJumpSpeedBoostOff();
		if (!_jumpBoosting) {
			_backupGlobalVelocity = globalVelocity;
			globalVelocity -= 2;
			UpdateBlockVelocities();
			_jumpBoosting = true;
		}
	}

	public void CancelJump() {
		StopCoroutine("JumpSpeedBoostOff");
	}

	/// <summary>
	/// Lets other scripts set the flag without changing any speed.
	/// </summary>
	public bool JumpBoosting {
		set { _jumpBoosting = value; }
	}
	
	/// <summary>
	/// Snaps straight back to the backup speed, unlike the eased return in Update.
	/// </summary>
	public void InstantJumpSpeedBoostOff() {
		StopCoroutine("JumpSpeedBoostOff");
		globalVelocity = _backupGlobalVelocity;
		_jumpBoosting = false;
		speedDecreasing = false;
		UpdateBlockVelocities();
	}

	/// <summary>
	/// The score is submitted every call; the cached high score and the newHighScore flag change
	/// only when the score beats it.
	/// </summary>
	public void UpdateHighScore() {
		SocialManager.Instance.SaveNewScore (_score, googleLeaderboardID);
		if (_score > highScore) {
			highScore = _score;
			GUIManager.Instance.newHighScore = true;
			SocialManager.levelHighscores[googleLeaderboardID] = highScore;
		}
	}
	
	/// <summary>
	/// The run's score counts as distance travelled. With 3000 remaining and a score of 3500,
	/// finalDist is 0, so the next stage's unlock key for this scene name is written; saved
	/// progress still grows by the full score.
	/// </summary>
	public void CalculateProgress() {
		string stageName = Application.loadedLevelName;
		
		finalDist = Mathf.Max(0, distance - _score);
		PlayerPrefs.SetInt("Progress" + stageName, progress + _score);
		
		if (finalDist == 0) {
			unlockedNewWorld = true;
			
			if (stageName == "Green Hills") {
				PlayerPrefs.SetInt("UnlockedStageSaloon", 1);
			} else if (stageName == "Saloon") {
				PlayerPrefs.SetInt("UnlockedStageTrip", 1);
			} else if (stageName == "Trip") {
				PlayerPrefs.SetInt("UnlockedStageStarfield", 1);
			} else if (stageName == "Starfield") {
				PlayerPrefs.SetInt("UnlockedStageDas Dystopia", 1);
			} else if (stageName == "Das Dystopia") {
				PlayerPrefs.SetInt("UnlockedFinalStageEarly", 1);
				PlayerPrefs.SetInt("UnlockedUnityChan", 1);
			} else if (stageName == "Secret World") {
				unlockedNewWorld = false;
			}
		}
		// Writes the preference changes to disk.
		PlayerPrefs.Save();
	}
	
	public void AccumulationSoundLoop() {
		audio.clip = accumulationLoop;
		audio.loop = true;
		audio.Play();
	}

	public void SkipEnding() {
		StopCoroutine("ExplodeBlocks");
	}
	/// <summary>
	/// WaitForSeconds uses scaled time, so 0.05 s at a time scale of 0.05 holds the slow motion for
	/// about one real second. The explosion plays at the player, and 0.15 s later every
	/// Block-tagged object is enabled and exploded, and coins stop.
	/// </summary>
	public IEnumerator ExplodeBlocks(int explodeTarget) {
		Time.timeScale = 0.05f;
		StartCoroutine(GUIManager.Instance.ActivateGameOver());
		
		if (guideLineOn) {
			_guideLine.renderer.enabled = false;
		}
		
		yield return new WaitForSeconds(0.05f);
		
		Time.timeScale = 1f;
		audio.PlayOneShot(explosionSound);
		
		Instantiate(activeBlockGameOverParticle, GameObject.Find ("PlayerCharacter").transform.position, Quaternion.identity);
		
		yield return new WaitForSeconds(0.15f);
		GameObject[] blocksToUpdate = GameObject.FindGameObjectsWithTag("Block");
		foreach (GameObject b in blocksToUpdate) {
			b.GetComponent<Block>().enabled = true;
			b.GetComponent<Block>().Explode();
		}
		Coin.velocity = 0f;
	}
	
	/// <summary>
	/// A single shared particle system is moved to the hit point and replayed.
	/// </summary>
	public void PlayBlockHitParticle(Vector3 pos) {
		blockCollisionParticle.transform.position = pos;
		blockCollisionParticle.particleSystem.Play();
	}
	
	/// <summary>
	/// Stopping first means repeated calls restart the two-second hold instead of running
	/// overlapping fades; the coroutine is started by name so it can be stopped by name.
	/// </summary>
	public void ShowFailLine() {
		StopCoroutine("AnimateShowFailLine");
		StartCoroutine("AnimateShowFailLine");
	}
	
	public IEnumerator AnimateShowFailLine() {
		LeanTween.alpha(failzoneLine, 1f, 0.5f);
		yield return new WaitForSeconds(2f);
		LeanTween.alpha(failzoneLine, 0f, 0.5f);
	}
	
	/// <summary>
	/// The guide line is parked 100 units below until the next block spawns.
	/// </summary>
	public void ReadyToSpawnBlock() {
		readyToSpawnBlock = true;
		activeBlock = null;
		if (guideLineOn) {
			_guideLine.transform.position = Vector3.down * 100;
		}
	}
	
	public void SpawnNewBlock() {
		guideLineIBlockSpecialCase = false;
		blocksUsedThisRound++;
		activeBlock = null;
		// The integer overload excludes its upper bound, so types 0 to 6 are picked.
		Block.BlockType nextBlockType = (Block.BlockType)Random.Range(0, 7);
		string objectPoolSearchString = System.Enum.GetName(typeof(Block.BlockType), nextBlockType) + "Block";
		// Pooled blocks are found by the name type + "Block". When none is pooled, a random prefab
		// is instantiated and named after its own type, so it can be found once ReturnBlock puts
		// it into the pool.
		Transform objectPoolObject = blockPoolContainer.transform.Find(objectPoolSearchString);
		if (objectPoolObject != null) {
			//We found an object pool object so just move it it's new position and initialise
			activeBlock = objectPoolObject.gameObject;
		} else {
			//No, we need a new one
			activeBlock = (GameObject)Instantiate(blocks[Random.Range(0, blocks.Length)],
				new Vector3(100f, 100f, 0f), Quaternion.identity);
			activeBlock.name = System.Enum.GetName(typeof(Block.BlockType), activeBlock.GetComponent<Block>().type) + "Block";
			numberObjectsInstantiated++;
		}
		activeBlock.GetComponent<Block>().enabled = true;
		// New blocks start at this object's x and y 0, then the block runs its own setup
		// coroutine.
		activeBlock.transform.position = new Vector2(transform.position.x, 0);
		activeBlock.transform.parent = inUseContainer.transform;
		
		StartCoroutine(activeBlock.GetComponent<Block>().InitialiseActiveBlock());
	}

	/// <summary>
	/// Resetting and disabling the block here leaves it ready for reuse by SpawnNewBlock.
	/// </summary>
	public void ReturnBlock(GameObject theBlock) {
		theBlock.transform.parent = blockPoolContainer.transform;
		theBlock.transform.position = blockPoolContainer.transform.position;
		theBlock.GetComponent<Block>().ResetBlock();
		theBlock.GetComponent<Block>().enabled = false;
	}

	public void SpawnNewCoinSet() {
		// The integer overload makes this 3 or 4 coins; each following coin shifts by -1, 0 or 1
		// on both axes.
		int coinsInSet = Random.Range(3, 5);
		Vector3 firstCoinPos = new Vector3(
			transform.position.x, 
			Random.Range(9, -7) + 0.5f, 
			0.27f);

		for (int i=0; i<coinsInSet; i++) {
			SpawnNewCoin(firstCoinPos);
		
			firstCoinPos.x += Random.Range(-1, 2);
			firstCoinPos.y += Random.Range(-1, 2);
		}
		
		_coinTimer = 0;
		// Resetting the timer here and in SpawnSingleCoin stops Update from spawning again on the
		// next frame.
		_timeBeforeCoins = Random.Range(10.0f, maxTimeBeforeCoins);
	}
	
	public void SpawnSingleCoin() {
		SpawnNewCoin(new Vector3(
			transform.position.x, 
			Random.Range(9, -7) + 0.5f, 
			0.27f));
		
		_coinTimer = 0;
		_timeBeforeCoins = Random.Range(10.0f, maxTimeBeforeCoins);
	}

	/// <summary>
	/// A pooled child named "Coin" is reused; otherwise the scene object named "Coin" is cloned.
	/// Either way the coin ends up under inUseContainer and is enabled and initialised.
	/// </summary>
	public void SpawnNewCoin(Vector3 pos){
		Transform objectPoolObject = coinPoolContainer.transform.Find("Coin");
		
		GameObject coin;
		if (objectPoolObject == null) {
			coin = (GameObject)Instantiate(GameObject.Find("Coin"),
				new Vector3(100f, 100f, 100f), Quaternion.identity);
			coin.name = "Coin";
			coin.transform.parent = coinPoolContainer.transform;
			numberObjectsInstantiated++;
		} else {
			coin = objectPoolObject.gameObject;
		}
		coin.transform.position = pos;
		coin.transform.parent = inUseContainer.transform;
		coin.GetComponent<Coin>().enabled = true;
		coin.GetComponent<Coin>().InitCoin();
	}
	
	public void ReturnCoin(GameObject theCoin) {
		theCoin.GetComponent<Coin>().ResetCoin();
		theCoin.GetComponent<Coin>().enabled = false;
		theCoin.transform.parent = coinPoolContainer.transform;
		theCoin.transform.position = coinPoolContainer.transform.position;
	}
	
	/// <summary>
	/// Places up to five props, fewer if the pool is smaller. The first sits at x -50 to -41 and
	/// each next one 30 to 39 further right; its depth is its own myZ plus -10 to 1, and a random
	/// extra depth is added to pos.z after each prop.
	/// </summary>
	private void SpawnFirstProps() {
		//decide how many props to spawn
		int propsToSpawn = Mathf.Min (propPoolContainer.transform.childCount, 5);
		Vector3 pos = propPoolContainer.transform.position;
		//starting position, off screen
		pos.x = Random.Range(-50, -40);
		print ("spawn " + propsToSpawn);
		for (int i=0; i<propsToSpawn; i++) {
			Transform objectPoolObject = propPoolContainer.transform.GetChild(Random.Range(0, propPoolContainer.transform.childCount));
			if (objectPoolObject != null) {
				pos.y = objectPoolObject.position.y;
				pos.z = objectPoolObject.gameObject.GetComponent<BackgroundProp>().myZ + 
					Random.Range (-10, 2);
				objectPoolObject.gameObject.GetComponent<BackgroundProp>().Initialise(pos);
				objectPoolObject.transform.parent = inUseContainer.transform;
				
				pos.x += Random.Range(30, 40);
				pos.z += Random.Range(0, 40);
			} else {
				continue;
			}
		}
	}
	
	/// <summary>
	/// A prop is replaced as soon as it returns, so the number on screen stays the same; its height
	/// is kept and z reset to 0.
	/// </summary>
	public void ReturnProp(GameObject theProp) {
		theProp.transform.parent = propPoolContainer.transform;
		theProp.transform.position =  new Vector3(propPoolContainer.transform.position.x, 
			theProp.transform.position.y, 0);
		
		SpawnNewProp();
	}
	
	/// <summary>
	/// New props enter ahead of the view at x 90 to 99, with the same depth rule as
	/// SpawnFirstProps.
	/// </summary>
	private void SpawnNewProp() {
		Transform objectPoolObject = propPoolContainer.transform.GetChild(Random.Range(0, propPoolContainer.transform.childCount));
		if (objectPoolObject != null) {
			Vector3 pos = propPoolContainer.transform.position;
			pos.x = 90f;
			pos.x += Random.Range(0, 10);
			pos.y = objectPoolObject.position.y;
			pos.z = objectPoolObject.gameObject.GetComponent<BackgroundProp>().myZ + 
					Random.Range (-10, 2);
			objectPoolObject.gameObject.GetComponent<BackgroundProp>().Initialise(pos);
			objectPoolObject.transform.parent = inUseContainer.transform;
		}
	}
	
	/// <summary>
	/// A hazard appears at the spawner's x, level with the player plus 0.5.
	/// </summary>
	public void SpawnNewHazardSet() {
		Vector3 firstHazardPos = new Vector3(
			transform.position.x, 
			GameObject.Find("PlayerCharacter").transform.position.y + 0.5f, 
			0);
			
		SpawnNewHazard(firstHazardPos);
	}

	/// <summary>
	/// Hazards share the coin pool container and are found there by the name "Hazard".
	/// </summary>
	public void SpawnNewHazard(Vector3 pos){
		Transform objectPoolObject = coinPoolContainer.transform.Find("Hazard");
		
		GameObject hazard;
		if (objectPoolObject == null) {
			hazard = (GameObject)Instantiate(GameObject.Find("Hazard"),
				new Vector3(100f, 100f, 100f), Quaternion.identity);
			hazard.name = "Hazard";
			hazard.transform.parent = coinPoolContainer.transform;
			numberObjectsInstantiated++;
		} else {
			hazard = objectPoolObject.gameObject;
		}
		hazard.transform.position = pos;
		hazard.transform.parent = inUseContainer.transform;
		hazard.GetComponent<HazardBlock>().enabled = true;
		hazard.GetComponent<HazardBlock>().InitHazard();
	}
	
	public void ReturnHazard(GameObject theHazard) {
		theHazard.GetComponent<HazardBlock>().ResetHazard();
		theHazard.GetComponent<HazardBlock>().enabled = false;
		theHazard.transform.parent = coinPoolContainer.transform;
		theHazard.transform.position = coinPoolContainer.transform.position;
	}
	
	public void PlayHitSound() {
		audio.clip = hitSound;
		audio.Play();
	}
	
	public void PlayActionSound() {
		audio.clip = blockActionSound;
		audio.Play();
	}
	
	public void PlaySlamSound() {
		audio.clip = slamSound;
		audio.Play ();
	}
	
	public void PlayInvalidSound() {
		audio.clip = invalidSound;
		audio.Play();
	}
	
	/// <summary>
	/// Set in Awake and cleared when the application quits.
	/// </summary>
	public static BlockManager Instance {
		get { return _instance; }
	}
	
    public void OnApplicationQuit() {
        _instance = null;
    }
}
