using UnityEngine;

/// <summary>
/// Stage select world.
/// </summary>
public class StageSelectWorld : MonoBehaviour {

	private float _rotation;

	// Should the world be locked?
	//(can't select it)
	public bool locked;
	
	//Secret world set this flag true
	public bool secret;

	//The stage name. This is used to load the corresponding stage!
	public string worldName;

	//Stage difficulty.
	public int difficulty;

	//Stage descriptor.
	public string desc;

	// The ID of the leaderboard for this stage.
	public int leaderboardID;
	public string googleLeaderboardID = string.Empty;
	public int highscore = -1;

	// The player's progress on this stage. (0-distanceToNext)
	public int progress;

	public int distanceToNext;

	//Bridge for changing tiles.
	public StageSelectBridge myBridge;

	public SpriteRenderer myArrow;

	public Texture2D blackTexture;

	private void Awake() {
		// Awake runs before Start, so the IDs are set before any scene logic reads them; unmatched
		// names keep their inspector values.
		switch (worldName) {
		case "Green Hills":
			leaderboardID = 1378;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_GREEN_HILLS";
			break;
		case "Saloon":
			leaderboardID = 1379;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_SALOON";
			break;
		case "Trip":
			leaderboardID = 1380;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_TRIP";
			break;
		case "Starfield":
			leaderboardID = 1381;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_STARFIELD";
			break;
		case "Das Dystopia":
			leaderboardID = 1382;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_DAS_DYSTOPIA";
			break;
		case "Secret World":
			leaderboardID = 2535;
			googleLeaderboardID = "GOOGLE_LEADERBOARD_ID_SECRET_WORLD";
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start() {
		// The tutorial skips locking, progress and the bridge; its tutorial keys are reset on
		// every visit.
		if (this.worldName == "Tutorial") {
			this.difficulty = 0;
			this.highscore = -1;
			this.leaderboardID = 0;
			PlayerPrefs.SetInt("TutorialBlocksReady", 0);
			PlayerPrefs.DeleteKey("TutorialCheckpointX");
			return;
		}
				
		// lock levels
		if (PlayerPrefs.GetInt("UnlockedStage" + worldName) != 1) {
			this.renderer.material.mainTexture = blackTexture;
			locked = true;
		} else {
			locked = false;
		}

		// store distance to next
		PlayerPrefs.SetInt("DistanceToNext" + worldName, distanceToNext);

		// get progress
		if (PlayerPrefs.HasKey("Progress" + worldName)) {
			progress = PlayerPrefs.GetInt("Progress" + worldName);
		}
		
		//Secret world stuff.
		if(secret) {
			// The secret world stays hidden and unclickable until Das Dystopia is unlocked, using
			// the same key pattern as the lock check above.
			if(PlayerPrefs.GetInt("UnlockedStageDas Dystopia") == 0) {
				this.renderer.enabled = false;
				this.collider.enabled = false;
				GetComponentInChildren<ParticleSystem>().Stop();
			}
			
			if(PlayerPrefs.GetInt("UnlockedFinalStageEarly") == 1) {
				locked = false;
				progress = 0;
			}
			// Secret worlds return here and never touch myBridge.
			return;
		}

		// progress bar
		if (progress > distanceToNext) {
			progress = distanceToNext;
		}

		// Example: 7 of 10 progress with 5 tiles gives p = 0.7 and 3 tiles.
		float p = (float)progress / distanceToNext;
		int tilesToReveal = (int)(p * myBridge.tiles.Length);
		if (tilesToReveal == myBridge.tiles.Length && p < 1.0f) {
			tilesToReveal--;
		}
		// Any progress of at least 1 shows one tile; 1 of 100 with 5 tiles truncates to 0 and
		// becomes 1.
		if (tilesToReveal == 0 && progress >= 0.1f) {
			tilesToReveal = 1;
		}
		myBridge.RevealTiles(tilesToReveal);
	}

	private void FixedUpdate() {
		// Spins 10 degrees per second; Time.deltaTime inside FixedUpdate is the fixed step.
		this.transform.rotation = Quaternion.Euler(new Vector3(-90.0f, _rotation, 0.0f));
		_rotation += 10.0f * Time.deltaTime;
	}

	public void SelectWorld() {
		LeanTween.scale(this.gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.25f).setEase(LeanTweenType.easeOutQuad);
		// The camera moves to one unit below the selected world.
		LeanTween.move(Camera.main.gameObject, this.transform.position - Vector3.up, 0.25f).setEase(LeanTweenType.easeOutQuad);

		// Secret worlds show no arrow.
		if (secret) {
			return;
		} else {
			myArrow.enabled = true;
		}		
	}

	public void DeselectWorld() {
		LeanTween.scale(this.gameObject, Vector3.one, 0.25f).setEase(LeanTweenType.easeOutQuad);
		// Secret worlds have no arrow.
		if (secret) {
			return;
		} else {
			myArrow.enabled = false;
		}		
	}
}
