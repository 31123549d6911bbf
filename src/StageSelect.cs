/*
 * Drives the stage-select scene, which has two modes: choosing a stage (world objects in the
 * scene) and choosing a character from a grid that is rebuilt in code. Start sets the scene up in
 * a fixed order. It loads high scores, builds the character table, which also writes default
 * PlayerPrefs, then reads the saved stage, slides the GUI rectangles in with LeanTween and enables
 * input after half a second. Each frame, Update routes clicks and OnGUI draws the current mode
 * according to _state. PlayerPrefs holds the selections, coins and unlock flags that all of these
 * methods share. Pressing Play runs StartGame, which switches to LoadStage and loads the scene
 * named after the selected world.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageSelect : MonoBehaviour {
	
	/// <summary>
	/// Update and OnGUI branch on these modes. LoadStage makes both of them stop handling input and
	/// drawing.
	/// </summary>
	public enum StageState {
		StageSelect,
		CharacterSelect,
		LoadStage
	}

	/// <summary>
	/// Singleton reference that Awake sets, OnApplicationQuit clears, and the static Instance and
	/// SetLoadedHighscoreForWorld read.
	/// </summary>
	private static StageSelect _instance;
	/// <summary>
	/// Stays false until Start finishes its 0.5 s wait, so Update ignores all input before then.
	/// </summary>
	private bool _started;
	
	private StageState _state;
	private StageSelectWorld _selectedWorld;
	private GameObject _charContainer;
	private Camera _charCam;
	private Light _charLight;
	/// <summary>
	/// Keyed by the internal character name, which is also the suffix of each "Unlocked"+name
	/// PlayerPrefs key. Its enumeration order decides grid order in CharacterSelectGUI.
	/// </summary>
	private Dictionary<string, Character> _characters;
	private Character _selectedCharacter;

	private CharacterSpawner spawner;
	/// <summary>
	/// Set when width/height &lt; 1.35. In that layout every character fits on one page and the
	/// page-turn button is hidden.
	/// </summary>
	private bool iPadRatio;

	public GUISkin mainMenuSkin;
	public GUISkin customiseSkin;
	public GUISkin gameOverSkin;

	public AudioClip cashInClip;
	
	/// <summary>
	/// Starts at y = Screen.height, just off the bottom edge. The Play button is shown or hidden by
	/// tweening this rectangle between that y and the on-screen y.
	/// </summary>
	private LTRect playRect = new LTRect(Screen.width/2-Screen.width/6,Screen.height,Screen.width/3f,Screen.width/9f);
	private LTRect stageTitleRect = new LTRect(Screen.width/2-Screen.width/6,-Screen.width/24,Screen.width/3,Screen.width/24);
	private LTRect leftButtonRect;
	private LTRect leaderboardRect;
	/// <summary>
	/// Bottom band whose height is width/9 + 2*width/54, which equals 4*width/27. For a 1080-wide
	/// screen that is 120 + 40 = 160 px. The input methods use the same height to ignore clicks on
	/// the bar.
	/// </summary>
	private LTRect _blackBar = new LTRect(0,Screen.height-(Screen.width/9+2*Screen.width/54f),Screen.width,Screen.width/9+2*Screen.width/54f);
	
	private AsyncOperation async;
	
	private LTRect _charSelectArrow;
	private LTRect _stageDetailsRect = new LTRect(0,0,Screen.width/5,Screen.width/5.5f);
	private bool _hideCharSelectArrow;
	
	/// <summary>
	/// Keyed by googleLeaderboardID rather than by world name. SetLoadedHighscoreForWorld relies on
	/// this.
	/// </summary>
	private Dictionary<string, StageSelectWorld> _worldsDict;
	
	private bool _firstLogin;

	private int _characterPage;
	
	/// <summary>
	/// While true, OnGUI draws only the offline leaderboard popup and nothing else.
	/// </summary>
	private bool _offlineRankingPressed;

	/// <summary>
	/// A value type, so assigning it copies it. _selectedCharacter holds its own copy, and the two
	/// are compared by name field.
	/// </summary>
	struct Character {
		public string name;
		public string fullName;
		public int price;
		public Texture2D image;
		public string story;
		public AudioClip sound;
	}

	public StageState State {get{return _state;}}

	/// <summary>
	/// Keeps the first instance. A second StageSelect destroys its whole GameObject and returns
	/// before it can overwrite _instance.
	/// </summary>
	void Awake () {
		if(_instance != null && _instance!=this){
			Destroy (gameObject);
		return;
		}
		_instance = this;
	}
	
	/// <summary>
	/// Rebuilds the world table and sets every leaderboard score in SocialManager to -1 before the
	/// load starts. Tutorial worlds are skipped. The highscore field uses sentinels that
	/// StageSelectGUI reads: -1 shows "LOADING...", -2 shows "OFFLINE". When Google Play is not
	/// connected, every world found, Tutorial included, is set to -2 straight away. Duplicate
	/// leaderboard IDs make Dictionary.Add throw.
	/// </summary>
	void LoadHighScores() {
		_worldsDict = new Dictionary<string, StageSelectWorld>();
		StageSelectWorld[] worlds = FindObjectsOfType(typeof(StageSelectWorld)) as StageSelectWorld[]; 
		foreach(StageSelectWorld world in worlds) {
			if(world.worldName == "Tutorial") continue;
			_worldsDict.Add(world.googleLeaderboardID, world);
			SocialManager.levelHighscores[world.googleLeaderboardID] = -1;
		}
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			SocialManager.AndroidInitStageSelectScores(worlds);

		} else {
			foreach(StageSelectWorld world in worlds) {
				world.highscore = -2;
			}
		}
	}
	
	/// <summary>
	/// The name parameter is used as a dictionary key, so it must be a googleLeaderboardID added by
	/// LoadHighScores. Any other string throws KeyNotFoundException.
	/// </summary>
	public static void SetLoadedHighscoreForWorld(string name, int score) {
		_instance._worldsDict[name].highscore = score;
	}
	
	/// <summary>
	/// Puts the world back in the loading state (-1) before it asks for the player's best score, so
	/// the details box shows "LOADING..." until the result arrives.
	/// </summary>
	IEnumerator LoadScoreForWorld(StageSelectWorld world) {
		world.highscore = -1;
		SocialManager.levelHighscores[world.googleLeaderboardID] = -1;
		SocialManager.GetMyBestScore(world.name, world.googleLeaderboardID);
		yield return null;
	}
	
	// Use this for initialization
	IEnumerator Start () {
		
		SocialManager.ReportAchievement("achievement_tutorial");

		spawner = GameObject.Find("Character").GetComponent<CharacterSpawner>();

		// Resets the time scale in case the previous scene left the game paused or slowed.
		Time.timeScale = 1;
		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 1;
	
		if(AudioManager.Instance != null) {
			AudioManager.Instance.KillMe();
		}

		// The startup login is tried only once per install. The flag is saved right after the
		// attempt, whatever its outcome.
		if(!PlayerPrefs.HasKey("FirstLoginAttempt")) {
			SocialManager.Instance.StartupLogin();
			PlayerPrefs.SetInt("FirstLoginAttempt",1);
			_firstLogin = true;
		}
		
		// Runs before any world is selected, so the details box starts from a -1 or -2 sentinel
		// and not a stale score.
		LoadHighScores();
		
		// Load in character testing shit
		_charContainer = GameObject.Find ("Character");
		_charCam = GameObject.Find("CharacterCam").GetComponent<Camera>();
		_charLight = GameObject.Find ("CharacterLight").GetComponent<Light>();
		
		// Moves the character camera sideways in proportion to how far the aspect ratio is from
		// 1.77. At ratio 1.77 the shift is 0. At ratio 1.5 it is (0.27)*2.2*(1.5/1.33), about 0.67
		// units. Ratios wider than 1.77 shift it the other way.
		float ratio = (float)Screen.width / Screen.height;
		if(ratio < 1.35f) {
			iPadRatio = true;
		}
		Vector3 newPos = _charCam.transform.position;
		newPos.x += (1.77f - ratio) * 2.2f * (ratio / 1.33f);

		_charCam.transform.position = newPos;
		
		LeanTween.alpha(_stageDetailsRect, 0, 0.01f);

		InitialiseCustomiseData();
		
		_state = StageState.StageSelect;
		
		// Font sizes follow screen size so the text keeps its proportion at any resolution.
		customiseSkin.GetStyle("Box").fontSize = (int)(Screen.height/15f);
		customiseSkin.GetStyle("CloseButton").fontSize = (int)(Screen.height/13f);
		customiseSkin.GetStyle("CharacterLabel").fontSize = (int)(Screen.height/20f);
		customiseSkin.GetStyle("CharacterLabel").contentOffset = new Vector2(0,-(int)(Screen.height/120f));
		customiseSkin.GetStyle("StageDetails").fontSize = (int)(Screen.width/50f);
		if(iPadRatio) customiseSkin.GetStyle("CharacterLabel").fontSize = (int)(Screen.height/25f);

		float gap = Screen.width/20f;
		leftButtonRect = new LTRect(gap,Screen.height,Screen.width/9f,Screen.width/9f);
		leaderboardRect = new LTRect(Screen.width-Screen.width/9f-gap,Screen.height,Screen.width/9f,Screen.width/9f);
		gameOverSkin.GetStyle("Popup").fontSize = (int)(Screen.width/35f);
		
		_charSelectArrow = new LTRect(gap+Screen.width/30f,-Screen.width/8f,Screen.width/4f,Screen.width/8f);
		// Tweens slide each control from its off-screen start to its resting place. The Play
		// button's resting y, height - width/9 - width/54, puts it inside the black bar with a
		// margin of width/54.
		LeanTween.move(stageTitleRect,new Vector3(Screen.width/2-Screen.width/6,Screen.width/60),1f).setDelay(0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(leftButtonRect,new Vector3(gap,Screen.height-Screen.width/9f-Screen.width/54f),1f).setDelay(0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(playRect,new Vector3(Screen.width/2-Screen.width/6,Screen.height-Screen.width/9f-Screen.width/54f),0.5f).setDelay(0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(leaderboardRect,new Vector3(Screen.width-Screen.width/9f-gap,Screen.height-Screen.width/9f-Screen.width/54f),0.25f).setDelay(0.5f).setEase(LeanTweenType.easeOutQuad);
		
		// The hint arrow drops in only until the player first opens character select, which saves
		// "UsedCharacterSelect".
		if(!PlayerPrefs.HasKey("UsedCharacterSelect")) {
			LeanTween.move(_charSelectArrow,new Vector3(gap+Screen.width/30f,Screen.height-Screen.width/9f-Screen.width/54f-Screen.width/7.5f),1f).setDelay(0.5f).setEase(LeanTweenType.easeOutQuad);
		} else {
			_hideCharSelectArrow = true;
		}
		StartCoroutine(GameObject.Find("INTROWIPE").GetComponent<IntroWipe>().MainGameWipe());

		string worldName = PlayerPrefs.GetString("SelectedStage");
		// GameObject.Find needs a scene object with exactly the saved stage name. Otherwise
		// GetComponent is called on null.
		_selectedWorld = GameObject.Find(worldName).GetComponent<StageSelectWorld>();
		_selectedWorld.SelectWorld();
		yield return new WaitForSeconds(0.5f);
		_started = true;
		LeanTween.alpha(_stageDetailsRect,1f,0.25f);

		// Play counter for the rate prompt. It counts up from 0 on each visit, and -1 turns the
		// prompt off for good. The popup appears when the value read is above 4. With a fresh
		// install, visits one to five read 0 to 4, and the sixth reads 5 and shows the popup.
		if(!PlayerPrefs.HasKey("AndroidPlayCount")) {
			PlayerPrefs.SetInt("AndroidPlayCount", 0);
		}
		int currentCount = PlayerPrefs.GetInt("AndroidPlayCount");
		if(currentCount >= 0) {
			PlayerPrefs.SetInt("AndroidPlayCount", currentCount+1);
			if(currentCount > 4) {
				AndroidRateUsPopUp rate = AndroidRateUsPopUp.Create("Enjoying Hazumino?","Rate Hazumino to unlock a special secret character!", "https://play.google.com/store/apps/details?id=com.SelteRia.Hazumino");
				rate.addEventListener(CEvent.COMPLETE,OnRatePopUpClose);
			}
		}

	}

	/// <summary>
	/// Handles the rate popup's three outcomes. RATED saves the unlock flag, turns the prompt off
	/// (-1) and rebuilds the character table so the newly unlocked character joins the grid. REMIND
	/// resets the counter to 2, so the prompt returns on the fourth visit after that (2, 3 and 4
	/// stay below the threshold, then 5 shows it). DECLINED turns the prompt off.
	/// </summary>
	void OnRatePopUpClose(CEvent e) {
		((AndroidRateUsPopUp)e.dispatcher).removeEventListener(CEvent.COMPLETE,OnRatePopUpClose);
		// The result arrives as event data and is compared as a string. Any value other than the
		// three known ones leaves the counter unchanged.
		string type = e.data.ToString ();
		if(type == "RATED") {
			PlayerPrefs.SetInt ("UnlockedHovertank", 1);
			PlayerPrefs.SetInt ("AndroidPlayCount",-1);
			audio.PlayOneShot (cashInClip);
			InitialiseCustomiseData ();
		
		}else if(type == "REMIND") {
			
			PlayerPrefs.SetInt ("AndroidPlayCount",2);
		}else if(type == "DECLINED") {
			PlayerPrefs.SetInt ("AndroidPlayCount",-1);
		}
	}
		
	void Update() {
		
		if(!_started) return;
		
		if(Input.GetKeyDown("escape")) {
			Application.LoadLevel("MainMenu");
		}
		
		switch(_state) {
		case StageState.StageSelect:
			StageSelectInput();
			break;
		case StageState.CharacterSelect:
			CharacterSelectInput();
			break;
		}
	}
		
	/// <summary>
	/// Clicking the displayed model pokes it, but only if the selected character is unlocked. The
	/// collider must be named exactly "PokeChara".
	/// </summary>
	void CharacterSelectInput() {
		Vector2 mousePosition = Input.mousePosition;
		Ray ray = Camera.main.ScreenPointToRay (mousePosition);
		if(Input.GetMouseButtonDown(0)) {
			
			// Input.mousePosition has y counted from the bottom. This skips clicks on the bottom
			// black bar, whose buttons are handled by OnGUI instead.
			if(mousePosition.y <= Screen.width/9+2*Screen.width/54f) return;
			RaycastHit hit;
			if(Physics.Raycast (ray, out hit)) {
				if(hit.collider.gameObject.name == "PokeChara" && PlayerPrefs.GetInt("Unlocked"+_selectedCharacter.name) == 1) {
					spawner.CharacterPoke();
				}
			}
		}
	}
	
	/// <summary>
	/// Immediate-mode GUI, so it runs on every OnGUI pass and a button's body runs on the pass
	/// where it is clicked. Portraits sit in rows of five, starting at (width/50, height/7), with
	/// cells width/9.5 wide. On wide screens the list is split into two pages. The selected
	/// portrait is drawn again on top, at 1.2x size, as a highlight.
	/// </summary>
	void CharacterSelectGUI() {
		
		GUI.Box (new Rect(Screen.width / 2 - Screen.width/3.84f,Screen.width / 60,Screen.width/1.92f,Screen.width/24f),string.Empty,customiseSkin.GetStyle("CharacterTitle"));
		float buttonSize = Screen.width/9.5f;
		float baseXPos = Screen.width/50f;
		float baseYPos = Screen.height/7f;
		int num = 0;
		int posIndex = 0;
		// The background is about three rows tall. In the iPad layout it is four rows, because all
		// characters are on one page.
		float height = 3.1f*buttonSize;
		if (iPadRatio) height = 4.1f*buttonSize;

		if(!iPadRatio) {

			GUI.Box (new Rect(baseXPos-buttonSize*0.05f,baseYPos-buttonSize*0.05f,buttonSize*5.1f+buttonSize*1.2f/2.8f,height),string.Empty,customiseSkin.GetStyle("Background"));
			// The arrow cycles the page 0 -> 1 -> 0, so only two pages exist.
			if(GUI.Button (new Rect(baseXPos-buttonSize*0.05f+buttonSize*5.1f,Screen.height / 2.5f - buttonSize/2,buttonSize*1.2f/3,buttonSize*1.2f),string.Empty,customiseSkin.GetStyle("CharselectRight"))) {
				Clicker.Instance.Click();
				_characterPage ++;
				if(_characterPage > 1) {
					_characterPage = 0;
				}
			}
		}else {
			GUI.Box (new Rect(baseXPos-buttonSize*0.05f,baseYPos-buttonSize*0.05f,buttonSize*5.1f,height),string.Empty,customiseSkin.GetStyle("Background"));
		}
		
		// GUI.skin is set here so that the plain GUI.Button calls below use customiseSkin's button
		// style, whose background is swapped for each character.
		GUI.skin = customiseSkin;
		Rect highlight = new Rect(0,0,0,0);
		Texture2D highlightImage = null;
		int count = 0;
		foreach(Character character in _characters.Values) {
			if(!iPadRatio) {
				if(_characterPage == 0) {
					// Page 0 keeps entries 0 to 14 (15 portraits, three full rows). Page 1 keeps
					// entry 15 onward. With neither secret flag set there are exactly 15 entries,
					// and page 1 draws none.
					if(count++ > 14) {
						continue;
					}
				}else if(_characterPage == 1) {
					if(count++ <= 14) {
						continue;
					}
				}
			}
			// num counts only the portraits actually drawn, so row breaks come every five visible
			// entries on either page.
			if(num != 0 && num%5 == 0) {
				baseYPos += buttonSize;
				posIndex = 0;
			}
			// The shared button style's background is changed just before each button is drawn,
			// which gives every cell its own portrait.
			customiseSkin.button.normal.background = character.image;
			
			if(PlayerPrefs.GetInt("Unlocked"+character.name) == 1) {
				if(GUI.Button (new Rect(baseXPos+posIndex*buttonSize,baseYPos,buttonSize,buttonSize), string.Empty)) {
					_selectedCharacter = character;
					_charLight.color = Color.white;
					PlayerPrefs.SetString("SelectedCharacter",character.name);
					// A null argument spawns the unlocked model for the saved selection. Locked
					// characters instead pass their name and are shown with a black light, like a
					// silhouette.
					spawner.DeleteAndSpawnNew(null);
					if(_selectedWorld != null && PlayerPrefs.GetInt("Unlocked"+_selectedCharacter.name) == 1 && !_selectedWorld.locked) {
						LeanTween.move(playRect,new Vector3(Screen.width/2-Screen.width/6,Screen.height-Screen.width/9f-Screen.width/54f),0.2f).setEase(LeanTweenType.easeOutQuad);
					}
					Clicker.Instance.Click();
				}
			}else {
				if(GUI.Button (new Rect(baseXPos+posIndex*buttonSize,baseYPos,buttonSize,buttonSize),string.Empty,customiseSkin.GetStyle("LockedCharacter"))) {
					_selectedCharacter = character;
					spawner.DeleteAndSpawnNew(_selectedCharacter.name);
					_charLight.color = Color.black;
					
					// A locked character can't be played, so the Play button is slid off screen,
					// and the cancel sound plays instead of the click.
					LeanTween.move(playRect,new Vector3(Screen.width/2-Screen.width/6,Screen.height),0.2f).setEase(LeanTweenType.easeOutQuad);
					Clicker.Instance.CancelClick();

				}
			}
			// Comparing by name finds the current selection, because Character is a struct copied
			// out of the dictionary.
			if(_selectedCharacter.name == character.name) {
				highlight = new Rect(baseXPos+posIndex*buttonSize-buttonSize/10,baseYPos-buttonSize/10,buttonSize*1.2f,buttonSize*1.2f);
				if(PlayerPrefs.GetInt("Unlocked"+character.name) == 1) {
					highlightImage = character.image;
				}else {
					highlightImage = customiseSkin.GetStyle("LockedCharacter").normal.background;
				}
			}
			num++;
			posIndex ++;
		}
		
		// The highlight is drawn after the loop so it sits on top of its grid cell. If no drawn
		// entry matched the selection, it is drawn with a zero rect.
		customiseSkin.button.normal.background = highlightImage;
		GUI.Box(highlight,string.Empty,customiseSkin.GetStyle("Button"));
		
		Rect charNameRect = new Rect(Screen.width*0.61f,Screen.height/2+Screen.height/15,Screen.width/2.8f,Screen.width/11.5f);
		if(iPadRatio) {
			charNameRect = new Rect(Screen.width*0.605f,Screen.height/2+Screen.height/15.2f,Screen.width/2.7f,Screen.width/8);
		}
			
		if(PlayerPrefs.GetInt("Unlocked"+_selectedCharacter.name) == 1) {
			GUI.Box(charNameRect,_selectedCharacter.fullName,customiseSkin.GetStyle("CharacterLabel"));
		}else {
			// Locked characters show a buy button in place of their name. A purchase happens only
			// when coins >= price. It takes off the price, saves the unlock, selects the character
			// and brings the Play button back. For example, 25 coins buying a 20-coin character
			// leaves 5.
			if(GUI.Button(charNameRect,string.Concat("BUY \t FOR\n \t \t \t",_selectedCharacter.price),customiseSkin.GetStyle("CharacterLabel"))) {
				int coins = PlayerPrefs.GetInt("Coins");
				if(coins >= _selectedCharacter.price) {
					PlayerPrefs.SetInt("Coins",coins-_selectedCharacter.price);
					PlayerPrefs.SetInt("Unlocked"+_selectedCharacter.name,1);
					_charLight.color = Color.white;
					audio.PlayOneShot(cashInClip);
					spawner.CharacterJump();
					GameObject.Find("UnlockedParticle").GetComponent<ParticleSystem>().Play();
					PlayerPrefs.SetString("SelectedCharacter",_selectedCharacter.name);
					LeanTween.move(playRect,new Vector3(Screen.width/2-Screen.width/6,Screen.height-Screen.width/9f-Screen.width/54f),0.2f).setEase(LeanTweenType.easeOutQuad);
					SocialManager.ReportAchievement("achievement_retail");
				}else {
					Clicker.Instance.CancelClick();
				}
			}
			// The coin icon is placed relative to the label rect, with sizes tuned separately for
			// each layout.
			if(iPadRatio) {
				GUI.Box(new Rect(charNameRect.x+1.3f*buttonSize,charNameRect.y+0.53f*buttonSize,0.25f*buttonSize,0.25f*buttonSize),string.Empty,mainMenuSkin.GetStyle("CoinIcon"));
			}else {
				GUI.Box(new Rect(charNameRect.x+1.3f*buttonSize,charNameRect.y+0.38f*buttonSize,0.18f*buttonSize,0.18f*buttonSize),string.Empty,mainMenuSkin.GetStyle("CoinIcon"));
			}
		}
		
		GUI.Box(_blackBar.rect,string.Empty,customiseSkin.GetStyle("BlackBackground"));
			
		// Going back to stage select gives camera control back to the stage camera pan and turns
		// off the character camera.
		if(GUI.Button(leftButtonRect.rect,string.Empty,customiseSkin.GetStyle("StageSelectButton"))) {
			_state = StageState.StageSelect;
			Camera.main.GetComponent<StageCameraPan>().enabled = true;
			_charCam.enabled = false;
			Clicker.Instance.Click();
		}
	}
		
	/// <summary>
	/// A click on an object tagged "StageWorld" deselects the old world and selects the clicked
	/// one. Locked worlds hide Play and are not saved as "SelectedStage". Unlocked worlds show Play
	/// only if the selected character is also unlocked.
	/// </summary>
	void StageSelectInput() {
		Vector2 mousePosition = Input.mousePosition;
		Ray ray = Camera.main.ScreenPointToRay (mousePosition);
		if(Input.GetMouseButtonDown(0)) {

			if(mousePosition.y <= Screen.width/9+2*Screen.width/54f) return;
			RaycastHit hit;
			if(Physics.Raycast (ray, out hit)) {
				if(hit.collider.gameObject.tag == "StageWorld") {
					if(_selectedWorld != null) {
						_selectedWorld.DeselectWorld();
					}
					_selectedWorld = null;
					_selectedWorld = hit.collider.gameObject.GetComponent<StageSelectWorld>();
					_selectedWorld.SelectWorld();
					if(_selectedWorld.locked) {
						Clicker.Instance.CancelClick();
						LeanTween.move(playRect,new Vector3(Screen.width/2-Screen.width/6,Screen.height),0.2f).setEase(LeanTweenType.easeOutQuad);
					}else {
						Clicker.Instance.Click();
						if(_selectedWorld != null && PlayerPrefs.GetInt("Unlocked"+_selectedCharacter.name) == 1 && !_selectedWorld.locked) {
							LeanTween.move(playRect,new Vector3(Screen.width/2-Screen.width/6,Screen.height-Screen.width/9f-Screen.width/54f),0.2f).setEase(LeanTweenType.easeOutQuad);
						}
						PlayerPrefs.SetString("SelectedStage",_selectedWorld.worldName);
					}
				}
			}
		}
		if(Input.touchCount == 0) {
			return;
		}
	}
	
	/// <summary>
	/// Draws the selected world's details box, anchored to the world's screen position. It draws a
	/// difficulty star row, the bottom bar, and the button that switches to character select.
	/// </summary>
	void StageSelectGUI() {
		Vector3 pos = Camera.main.WorldToScreenPoint(_selectedWorld.transform.position);
		string detailString;
		float height = 1.0f;
		if(!_selectedWorld.locked) {
			// Unlocked worlds show travelled progress and the high score. The score field prints
			// the sentinels as text (-1 as LOADING..., -2 as OFFLINE). Tutorial gets a fixed short
			// text in its place.
			detailString = _selectedWorld.worldName.ToUpper()+"\n\n\n\nTRAVELLED: \n"+_selectedWorld.progress+"/"+_selectedWorld.distanceToNext+"\n\nHIGHSCORE: \n";
			if(_selectedWorld.worldName == "Tutorial") detailString = "TUTORIAL\n\nLEARN HOW TO PLAY";
			else if(_selectedWorld.highscore == -1) detailString += "LOADING...";
			else if(_selectedWorld.highscore == -2) detailString += "OFFLINE";
			else detailString += _selectedWorld.highscore;
			if(_selectedWorld.worldName == "Das Dystopia") height = 1.1f;
		}else {
			
			detailString = "????\n\n\n\n";
		}
		// WorldToScreenPoint gives y from the bottom, so Screen.height - pos.y turns it into GUI
		// coordinates, which start at the top. The box sits to the upper left of the world.
		_stageDetailsRect.rect = new Rect(pos.x-Screen.width/12-Screen.width/5,Screen.height-pos.y-Screen.width/12,Screen.width/5,height*Screen.width/5.5f);
		GUI.Box(_stageDetailsRect.rect,detailString,customiseSkin.GetStyle("StageDetails"));
		
		Vector2 starPos = pos;
		starPos.x = pos.x-Screen.width/4-Screen.width/15f+Screen.width/27f;
		starPos.y = Screen.height-starPos.y-Screen.width/12 + Screen.width / 31f;
		float width;
		// Above difficulty 6, stars shrink from width/31 to width/50 and start slightly higher, so
		// that two rows fit.
		if(_selectedWorld.difficulty > 6) {
			width = Screen.width/50f;
			starPos.y -= Screen.height / 100f;
		}else {
			width = Screen.width/31f;
		}
		
		for(int i=0; i<_selectedWorld.difficulty; i++) {
			GUI.Box(new Rect(starPos.x,starPos.y,width,width),string.Empty,customiseSkin.GetStyle("Star"));
			starPos.x += width;
			// After the eighth star (i == 7), drawing wraps to a second row at the starting x.
			if(i==7) {
				starPos.y += width;
				starPos.x = pos.x-Screen.width/4-Screen.width/15f+Screen.width/27f;
			}
		}
		
		GUI.Box(_blackBar.rect,string.Empty,customiseSkin.GetStyle("BlackBackground"));
		
		if(GUI.Button(leftButtonRect.rect,string.Empty,customiseSkin.GetStyle("CharacterSelectButton"))) {
			_state = StageState.CharacterSelect;
			Camera.main.GetComponent<StageCameraPan>().enabled = false;
			_charCam.enabled = true;
			// The value type doesn't matter here. Start only checks HasKey, so writing any value
			// hides the arrow on later visits.
			PlayerPrefs.SetFloat("UsedCharacterSelect",1);
			_hideCharSelectArrow = true;
			Clicker.Instance.Click();
		}
		GUI.Box(stageTitleRect.rect,string.Empty,customiseSkin.GetStyle("StageTitle"));
	}
	
	IEnumerator StartGame() {
		// The state is set first so OnGUI stops drawing and Update ignores input during the
		// 0.65 s outro. This also prevents a second StartGame.
		_state = StageState.LoadStage;
		spawner.CharacterRunOff();
		StartCoroutine(GameObject.Find("OUTROWIPE").GetComponent<IntroWipe>().MainMenuWipe());
		LeanTween.alpha(GameObject.Find ("CharBG"),0,0.1f);
		
		Clicker.Instance.StartGameSound();
		yield return new WaitForSeconds(0.65f);
		
		// The world's name is also the scene name that gets loaded.
		async = Application.LoadLevelAsync(_selectedWorld.worldName);
	}
	
	/// <summary>
	/// The order here matters. The offline popup takes priority and returns early. LoadStage draws
	/// nothing. Otherwise the current mode's screen is drawn first, and then the shared
	/// leaderboard, coin, Play and Home controls, along with the hint arrow, are drawn on top of
	/// it.
	/// </summary>
	void OnGUI () {
		if(_offlineRankingPressed) {
			GUI.Box (new Rect(Screen.width/2-Screen.width/3,Screen.height/2-Screen.height/3,Screen.width/1.5f,Screen.height/1.5f),string.Empty,gameOverSkin.GetStyle("Popup"));
			GUI.Box (new Rect(Screen.width/2-Screen.width/4,Screen.height/2-Screen.height/3.1f,Screen.width/2,Screen.height/3),"OFFLINE\n\nYOU MUST BE LOGGED IN TO USE LEADERBOARDS. RETURN TO MAIN MENU AND LOGIN?",gameOverSkin.GetStyle("Popup"));
			if(GUI.Button (new Rect(Screen.width/2-Screen.width/6-Screen.width/20,Screen.height/1.7f,Screen.width/6,Screen.width/12),"CANCEL",gameOverSkin.GetStyle("CancelButton"))) {
				_offlineRankingPressed = false;
				Clicker.Instance.CancelClick();
			}
			if(GUI.Button (new Rect(Screen.width/2+Screen.width/20,Screen.height/1.7f,Screen.width/6,Screen.width/12),"MENU",gameOverSkin.GetStyle("ConfirmButton"))) {
				Application.LoadLevel("MainMenu");
			}
			return;
		}
		
		if(_state == StageState.LoadStage) return;
		
		switch(_state) {
		case StageState.StageSelect:
			StageSelectGUI();
			break;
		case StageState.CharacterSelect:
			CharacterSelectGUI();
			break;
		}
	
		if(GUI.Button(leaderboardRect.rect,string.Empty,customiseSkin.GetStyle("LeaderboardButton"))) {
			// The return value of ShowLeaderboards decides the popup flag. A true result opens the
			// offline popup on the next OnGUI pass.
			_offlineRankingPressed = SocialManager.Instance.ShowLeaderboards();
		}
		
		float width = Screen.height/8f;
		GUI.skin = customiseSkin;
		GUI.Box(new Rect(0.9f*width,0.25f*width,2f*width,0.5f*width),string.Empty+PlayerPrefs.GetInt("Coins"));
		GUI.Box(new Rect(0.3f*width,0.22f*width,0.5f*width,0.5f*width),string.Empty,mainMenuSkin.GetStyle("CoinIcon"));
		
		if(GUI.Button(playRect.rect,string.Empty,customiseSkin.GetStyle("PlayButton"))) {
			// Play starts the game only when a world is selected, the world is unlocked and the
			// selected character is unlocked. The tweened button can still be clicked while it is
			// moving.
			if(_selectedWorld != null && PlayerPrefs.GetInt("Unlocked"+_selectedCharacter.name) == 1 && !_selectedWorld.locked) {
				StartCoroutine(StartGame());
			}
		}
		if(GUI.Button (new Rect(Screen.width-width,0,1*width,1*width),string.Empty,customiseSkin.GetStyle("HomeButton"))) {
			Application.LoadLevel("MainMenu");
			Clicker.Instance.CancelClick();
		}
		if(!_hideCharSelectArrow) GUI.Box(_charSelectArrow.rect,string.Empty,customiseSkin.GetStyle("CharSelectArrow"));
	}
	
	/// <summary>
	/// Rebuilds the whole character table from scratch, so a second call, after an unlock, adds the
	/// newly unlocked characters. Fifteen characters are always added. The two secret ones are
	/// added only when their unlock flags are set. It also writes default values for
	/// "SelectedCharacter" and "SelectedStage" when they are missing.
	/// </summary>
	public void InitialiseCustomiseData() {
		
		_characters = new Dictionary<string, Character>();
		Character coolDude = new Character();
		coolDude.name = "CoolDude";
		coolDude.fullName = "RICHARD BRONSON";
		coolDude.price = 10;
		coolDude.image = Resources.Load ("Portraits/PortraitCoolDude") as Texture2D;
		coolDude.story = "War has changed. Our war is over.";

		Character victorianChick = new Character();
		victorianChick.name = "VictorianChick";
		victorianChick.fullName = "ELAINE DUCHART";
		victorianChick.price = 10;
		victorianChick.image = Resources.Load ("Portraits/PortraitVictorianChick") as Texture2D;
		victorianChick.story = "TEA AND SCONES PLZ";

		Character libertyboy = new Character();
		libertyboy.name = "LibertyDude";
		libertyboy.fullName = "SYD LIBERTY";
		libertyboy.price = 10;
		libertyboy.image = Resources.Load("Portraits/PortraitLibertyDude") as Texture2D;
		libertyboy.story = "My face is itchy.";

		Character kitsuneChick = new Character();
		kitsuneChick.name = "KitsuneChick";
		kitsuneChick.fullName = "HIKARI THE KITSUNE";
		kitsuneChick.price = 10;
		kitsuneChick.image = Resources.Load("Portraits/PortraitKitsuneChick") as Texture2D;
		kitsuneChick.story = "She has many tales. That's not a typo.";

		Character bear = new Character();
		bear.name = "Bear";
		bear.fullName = "BRUTUS";
		bear.price = 10;
		bear.image = Resources.Load("Portraits/PortraitBear") as Texture2D;
		bear.story = "#bearattack";

		Character knightChick = new Character();
		knightChick.name = "KnightChick";
		knightChick.fullName = "LAFONDA THE BOLD";
		knightChick.price = 20;
		knightChick.image = Resources.Load("Portraits/PortraitKnightChick") as Texture2D;
		knightChick.story = "Joan Of WHAT";

		Character devil = new Character();
		devil.name = "DevilDude";
		devil.fullName = "MARK FROM ACCOUNTING";
		devil.price = 20;
		devil.image = Resources.Load("Portraits/PortraitDevilDude") as Texture2D;
		devil.story = "El Dante, Exterminado Del Demonos";

		Character ninjaChick = new Character();
		ninjaChick.name = "NinjaChick";
		ninjaChick.fullName = "YORU NO KAGE";
		ninjaChick.price = 20;
		ninjaChick.image = Resources.Load("Portraits/PortraitNinjaChick") as Texture2D;
		ninjaChick.story = "Believe it";

		Character rich = new Character();
		rich.name = "RichDude";
		rich.fullName = "HONORABLE SIR MUNNY-BAGGS";
		rich.price = 50;
		rich.image = Resources.Load("Portraits/PortraitRichDude") as Texture2D;
		rich.story = "MONEY MONEY MONEY SHOULD BE SO FUNNY";

		Character rosco = new Character();
		rosco.name = "Rosco";
		rosco.fullName = "ROSCO P. JANGLES IV";
		rosco.price = 50;
		rosco.image = Resources.Load("Portraits/PortraitRosco") as Texture2D;
		rosco.story = "QUACK";

		Character wizard = new Character();
		wizard.name = "WizardDude";
		wizard.fullName = "ELANDOR OF NILHARDDENSTEIN";
		wizard.price = 30;
		wizard.image = Resources.Load("Portraits/PortraitWizardDude") as Texture2D;
		wizard.story = "U R A WIZERD";

		Character pixieChick = new Character();
		pixieChick.name = "PixieChick";
		pixieChick.fullName = "IDRIL ANCALIME";
		pixieChick.price = 30;
		pixieChick.image = Resources.Load ("Portraits/PortraitPixieChick") as Texture2D;
		pixieChick.story = "I believe I can fly";

		Character unity = new Character();
		unity.name = "UnityChan";
		unity.fullName = "UNITY-CHAN";
		unity.price = 0;
		unity.image = Resources.Load ("Portraits/PortraitUnityChan") as Texture2D;
		unity.story = "Moe~";

		Character alphonse = new Character();
		alphonse.name = "AlphonseChick";
		alphonse.fullName = "ALETTE OF THE STARS";
		alphonse.price = 60;
		alphonse.image = Resources.Load ("Portraits/PortraitAlphonseChick") as Texture2D;
		alphonse.story = "Aliens";

		Character kaiju = new Character();
		kaiju.name = "Kaiju";
		kaiju.fullName = "BRENT THE KAIJU";
		kaiju.price = 60;
		kaiju.image = Resources.Load("Portraits/PortraitKaiju") as Texture2D;
		kaiju.story = "Roar";

		Character samuraiDude = new Character();
		samuraiDude.name = "SamuraiDude";
		samuraiDude.fullName = "THE SELTERIA";
		samuraiDude.price = 100;
		samuraiDude.image = Resources.Load("Portraits/PortraitSamuraiDude") as Texture2D;
		samuraiDude.story = "The code of the samurai";

		Character hovertank = new Character();
		hovertank.name = "Hovertank";
		hovertank.fullName = "JORDAN THE TANK ENGINE";
		hovertank.price = 0;
		hovertank.image = Resources.Load ("Portraits/PortraitHovertank") as Texture2D;
		hovertank.story = "";

		// CHARACTERS IN PRICE ORDER
		
		// 10 COINS - 5
		_characters.Add ("CoolDude", coolDude);
		_characters.Add("VictorianChick",victorianChick);
		_characters.Add("Bear",bear);
		_characters.Add("LibertyDude",libertyboy);
		_characters.Add("KitsuneChick",kitsuneChick);
		
		
		// 20 COINS - 3
		_characters.Add("KnightChick",knightChick);
		_characters.Add("DevilDude",devil);
		_characters.Add("NinjaChick",ninjaChick);
		
		// 30 COINS - 2
		_characters.Add("WizardDude",wizard);
		_characters.Add("PixieChick",pixieChick);
		
		// 50 COINS - 2
		_characters.Add("RichDude",rich);
		_characters.Add("Rosco",rosco);
		
		// 60 COINS - 2+1 secret
		if(PlayerPrefs.GetInt("UnlockedHovertank") == 1) {
			_characters.Add("Hovertank",hovertank);
		}
		_characters.Add("AlphonseChick",alphonse);
		_characters.Add("Kaiju",kaiju);
		
		// SPECIAL CHARS
		_characters.Add("SamuraiDude",samuraiDude);
		if(PlayerPrefs.GetInt("UnlockedUnityChan") == 1) {
			_characters.Add("UnityChan",unity);
		}
		
		if(!PlayerPrefs.HasKey("SelectedCharacter")) {
			PlayerPrefs.SetString("SelectedCharacter","CoolDude");
		}
		// The saved selection must be a key added above. If a secret character was saved and its
		// flag is missing, this indexer throws KeyNotFoundException.
		_selectedCharacter = _characters[PlayerPrefs.GetString("SelectedCharacter")];
		
		if(!PlayerPrefs.HasKey("SelectedStage")) {
			PlayerPrefs.SetString("SelectedStage","Green Hills");
		}
		
	}
	
	public void PlayCashIn() {
		audio.PlayOneShot(cashInClip);
	}

	public static StageSelect Instance{get{return _instance;}}
	
	/// <summary>
	/// Clears the static reference so no stale instance stays behind after quitting.
	/// </summary>
	public void OnApplicationQuit() {
		_instance = null;
	}
			
}
