/*
 * Runs the title screen as a small state machine. Start scales the shared GUI skin fonts to the
 * screen, resets tutorial progress keys, seeds default unlocks in PlayerPrefs and starts the
 * staggered TitleAnimation coroutine. That coroutine uses LeanTween to slide LTRect fields onto
 * the screen. On each GUI pass OnGUI draws the screen chosen by _state, reading those rects
 * through .rect. Update handles escape, info-panel touch scrolling and the pressed-label nudge.
 * InitInfo and InitialiseSettings build the rects their screens draw, so each must run before its
 * state is entered; Play hands off to StartGame, which loads the next scene asynchronously.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {
    /// <summary>
    /// The screen OnGUI draws; exactly one case is drawn per GUI pass.
    /// </summary>
    private enum MainState {
        InitialLoad,
        Title,
        Settings,
        LoadStage,
		Info
    }
		
	/// <summary>
	/// Written by LoadStage as async.progress scaled from 0..1 to 0..100.
	/// </summary>
	private float _loadPercentage;
	
	public GUISkin mainMenuSkin;
    public GUISkin mainHUDSkin;
	public GUISkin customiseSkin;
	public GUISkin settingsSkin;
    public GUISkin touchSkin;
    public GUISkin gameOverSkin;
	/// <summary>
	/// Assigned by StartGame after its short delay; it stays null until then, which is why
	/// LoadStage checks it.
	/// </summary>
	private AsyncOperation async;
	private MainState _state;
	
	/// <summary>
	/// Accumulates Time.deltaTime inside InitialLoad until it reaches 1.5 seconds.
	/// </summary>
	private float _splashTimer;
	/// <summary>
	/// Loaded from the "SeenIntroOnce" key in Start. Title lets input skip the intro only when this
	/// is true.
	/// </summary>
	private bool _seenIntroOnce;
	
	/// <summary>
	/// Set at the end of TitleAnimation or by SkipTitleAnimation, so Title stops offering the skip.
	/// </summary>
	private bool _introDone;
	private LTRect titleBRLogoRect = new LTRect(-Screen.width*0.9f, Screen.height/22,Screen.width*0.9f, Screen.width*0.9f/4.52f);
	private LTRect titleBRLogo2Rect = new LTRect(Screen.width, Screen.height/22, Screen.width*0.9f, Screen.width*0.9f/4.52f);
	private LTRect titleSocialRect = new LTRect(Screen.width/19, Screen.height + Screen.width/9f, Screen.width/4.5f, Screen.width/9f);
	private LTRect titlePlayRect = new LTRect(Screen.width/2 - Screen.width/6, Screen.height + Screen.height/4.5f, Screen.width/3f, Screen.width/9f);
	/// <summary>
	/// Settings and info share a row: settings ends at w - w/19 - 2w/9 + w/9 = w - w/19 - w/9,
	/// exactly where the info button starts.
	/// </summary>
	private LTRect titleSettingsRect = new LTRect(Screen.width - (Screen.width/19 + Screen.width/4.5f), Screen.height + Screen.height/4.5f, Screen.width/9f, Screen.width/9f);
	private LTRect titleInfoRect = new LTRect(Screen.width - (Screen.width/19 + Screen.width/9f), Screen.height + Screen.height/4.5f, Screen.width/9f, Screen.width/9f);
	
	private LTRect titleCopyrightRect = new LTRect(Screen.width/2 - Screen.width/4, Screen.height, Screen.width/2, Screen.height/12);
	
	public Texture2D whiteFlash;
	/// <summary>
	/// Rect of the button currently drawn pressed; an all-zero rect means no button is held.
	/// </summary>
	private Rect pressedRect;
	/// <summary>
	/// Rebuilt from the Google Play connection state on each Title call.
	/// </summary>
	private string _okText = "";
	/// <summary>
	/// While true, Title draws only the logout confirmation and returns early.
	/// </summary>
	private bool _attemptLogout = false;
	private bool _loginSound = false;
	
	// Settings
	
	private Rect _gesturesRect;
	private Rect _buttonsRect;
	/// <summary>
	/// Created at zero size by InitialiseSettings and then tweened; Settings reads it, so
	/// InitialiseSettings must run before that state is drawn.
	/// </summary>
	private LTRect _settingsBGRect;
	
	// Info
	private LTRect _infoBackgroundRect;
	
	/// <summary>
	/// These info rects stay null until InitInfo or InitInfoiPad builds them when the panel opens;
	/// Info and ButtonClickTextOffsets read them only in the Info state.
	/// </summary>
	private LTRect _infoTitle;
	
	private LTRect _infoNewsButton;
	private LTRect _infoLinksButton;
	private LTRect _infoCreditsButton;
	private LTRect _infoPrivacyButton;
	private LTRect _infoTextArea;
	private LTRect _infoCloseButton;
	
	/// <summary>
	/// The body of the info scroll view: the news, the links heading or the credits.
	/// </summary>
	private string _infoText;
	/// <summary>
	/// Default panel text, shown when the panel opens and again after NEWS or SITE.
	/// </summary>
	private string _infoLatestNews = "24/08/14\n\n" +
		"UNFORTUNATELY THE OPENKIT LEADERBOARD SERVICE HAS BEEN SHUT DOWN, MEANING THAT PREVIOUSLY SAVED HIGHSCORES HAVE BEEN LOST. \n\n" +
		"WE'RE TERRIBLY SORRY FOR THE INCONVENIENCE, BUT THE GOOD NEWS IS THAT HAZUMINO HAS NOW BEEN UPDATED TO SUPPORT GOOGLE PLAY GAMES WITH LEADERBOARDS AND ACHIEVEMENTS!";
	/// <summary>
	/// Shared by GUI.BeginScrollView and InfoTouchInput. Switching tabs does not reset it.
	/// </summary>
	private Vector2 scrollPosition;
	/// <summary>
	/// Multiplies the scroll content height: 1 for news, 2 for links, 3 for credits. With a
	/// 5.5-unit text area, credits get 16.5 units of scrollable height.
	/// </summary>
	private int _infoScrollFactor = 1;
	/// <summary>
	/// When true, Info draws the link buttons and the licence block inside the scroll view.
	/// </summary>
	private bool _showInfoLinks = false;
	private bool _showCredits = false;

	void Start () {
		// Coroutine waits use WaitForSeconds, which follows timeScale, so a scale of 0 left by
		// another scene would stall TitleAnimation and StartGame.
		Time.timeScale = 1;
		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 1;
		
		// Sizes follow screen width and are written into shared skin assets. At 1280 wide the Play
		// font is 85 (1280/15 = 85.33, truncated) and its x offset is 9.
		mainMenuSkin.GetStyle("PlayButton").fontSize = (int)(Screen.width/15f);
		mainMenuSkin.GetStyle("PlayButton").contentOffset = new Vector2((int)(Screen.width/135f), 0);
		mainMenuSkin.GetStyle("GreenButton").fontSize = (int)(Screen.width/15f);
		
		// At 1280 wide the OK labels get font 32 and x offset 51 (1280/25 = 51.2).
		// ButtonClickTextOffsets restores these same values on release, so the two places must
		// match.
		mainMenuSkin.GetStyle("OKButtonON").fontSize = (int)(Screen.width/40f);
		mainMenuSkin.GetStyle("OKButtonOFF").fontSize = (int)(Screen.width/40f);
		mainMenuSkin.GetStyle("Copyright").fontSize = (int)(Screen.width/70f);
		
		mainMenuSkin.GetStyle("OKButtonON").contentOffset = new Vector2((int)(Screen.width/25f), 0f);
		mainMenuSkin.GetStyle("OKButtonOFF").contentOffset = new Vector2((int)(Screen.width/25f), 0);
		
		// Height-based sizes: at 720 high the Box font is 48 and the Label font 28.
		customiseSkin.GetStyle("Box").fontSize = (int)(Screen.height/15f);
		customiseSkin.GetStyle("Label").fontSize = (int)(Screen.height/25f);
		
		settingsSkin.GetStyle("Box").fontSize = (int)(Screen.height/15f);
		settingsSkin.GetStyle("ControlStyle").fontSize = (int)(Screen.height/20f);
		settingsSkin.GetStyle("ControlStyle").padding.top = (int)(Screen.height/30f);
		mainMenuSkin.GetStyle("FadeButton").fontSize = (int)(Screen.height/30f);
		
		// One grid unit is a eighth of the screen height, and the settings layout is 9.5 units
		// wide and centred. At 1280x720, size is 90 and _leftWall is 640 - 427.5 = 212.5, so the
		// gestures toggle sits at (302.5, 202.5), 315 by 90, and the buttons toggle is one unit
		// lower.
		float size = Screen.height/8f;
		float _leftWall = Screen.width/2 - (9.5f*(size/2));

		_gesturesRect = new Rect(_leftWall + (1f*size), (2.25f*size), 3.5f*size, 1f*size);
		_buttonsRect = new Rect(_leftWall + (1f*size), (3.25f*size), 3.5f*size, 1f*size);
		
		// Removes an object named AUDIOMANAGER if one is present in the scene.
		if (GameObject.Find("AUDIOMANAGER") != null) {
			Destroy(GameObject.Find("AUDIOMANAGER"));
		}
		
		// Creates the camera fade overlay that SkipTitleAnimation later fades from.
		iTween.CameraFadeAdd(whiteFlash);
		
		// GetInt returns 0 for a missing key, so a first run counts as not seen.
		if (PlayerPrefs.GetInt("SeenIntroOnce") == 1) {
			_seenIntroOnce = true;
		}
		else {
			_seenIntroOnce = false;
		}

		_state = MainState.Title;
		// Started by name, so SkipTitleAnimation can stop it with StopCoroutine("TitleAnimation");
		// that call only stops coroutines started by string.
		StartCoroutine("TitleAnimation");	
		
		// FirstBootComplete is written only when the intro finishes or is skipped, so these
		// defaults apply on every start until then. The control style defaults to "Gestures".
		if (!PlayerPrefs.HasKey("FirstBootComplete")) {
			PlayerPrefs.SetInt("UnlockedCoolDude", 1);
			PlayerPrefs.SetInt("UnlockedVictorianChick", 1);
			PlayerPrefs.SetInt("UnlockedStageGreen Hills", 1);
			PlayerPrefs.SetString("SelectedCharacter", "CoolDude");
			PlayerPrefs.SetString("SelectedStage", "Green Hills");
			PlayerPrefs.SetString("ControlStyle", "Gestures");
		}
		
		// Reset current tutorial indexes in case closed on stage
		PlayerPrefs.SetInt("TutorialBlocksReady", 0);
		PlayerPrefs.DeleteKey("TutorialCheckpointX");
		
		// Force unlocks
		PlayerPrefs.SetInt("UnlockedCoolDude", 1);
		PlayerPrefs.SetInt("UnlockedVictorianChick", 1);
		PlayerPrefs.SetInt("UnlockedStageGreen Hills", 1);
		
	}
	
	void Update() {
		// Runs before the escape check so press offsets are updated even on the frame the state
		// changes.
		ButtonClickTextOffsets();
		if (Input.GetKeyDown("escape")) {
			if (_state == MainState.Title) {
				// Escape on the title screen quits; on any other screen it returns to Title.
				Application.Quit();
			}
			else {
				_state = MainState.Title;
				// As the info close button does, so the next opening starts on news.
				_showInfoLinks = false;
				_infoScrollFactor = 1;
			}
		}
		
		if (_state == MainState.Info) {
			// Touch dragging only scrolls while the info panel is open.
			InfoTouchInput();
		}

	}
	
	void OnGUI () {
		
		// Settings and Info switch GUI.skin themselves, so it is set back here on each pass before
		// any screen draws.
		GUI.skin = mainMenuSkin;
		switch (_state) {
			case (MainState.InitialLoad):
				InitialLoad();
				break;
			case (MainState.LoadStage):
				LoadStage();
				break;
			case (MainState.Title):
				Title();
				break;
            case (MainState.Settings):
                Settings();
                break;
			case (MainState.Info):
				Info();
				break;
        }
    }
	
	private void ButtonClickTextOffsets() {
		// Input uses a bottom-left origin and GUI uses top-left, so y is flipped to test against
		// GUI rects.
		Vector2 _mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		bool clickedDown = Input.GetButtonDown("Fire1");
		bool clickedUp = Input.GetButtonUp("Fire1");
		// Touches override the mouse position; with several touches the last one in the array
		// decides the position.
		foreach (Touch t in Input.touches) {
			if (t.phase == TouchPhase.Began) {
				clickedDown = true;
			}
			if (t.phase == TouchPhase.Ended) {
				clickedUp = true;
			}
			_mousePos = new Vector2(t.position.x, Screen.height - t.position.y);
		}
		// A press inside a button moves its label down by w/90 (about 14.2 px at 1280 wide) so it
		// looks pushed, and remembers that button's rect.
		if (clickedDown) {
			if (titlePlayRect.rect.Contains(_mousePos)) {
				mainMenuSkin.GetStyle("PlayButton").contentOffset = new Vector2((int)(Screen.width/135f), Screen.width/90f);
				pressedRect = titlePlayRect.rect;
			}
			else if (titleSocialRect.rect.Contains(_mousePos)) {
				mainMenuSkin.GetStyle("OKButtonON").contentOffset = new Vector2((int)(Screen.width/25f), Screen.width/90f);
				mainMenuSkin.GetStyle("OKButtonOFF").contentOffset = new Vector2((int)(Screen.width/25f), Screen.width/90f);
				pressedRect = titleSocialRect.rect;
			}
			
			// The info buttons are tested only in the Info state, since their rects are assigned
			// by InitInfo.
			if (_state == MainState.Info) {
				if (_infoNewsButton.rect.Contains(_mousePos)) {
					customiseSkin.GetStyle("BlueButton").contentOffset = new Vector2(0, Screen.width/90f);
					pressedRect = _infoNewsButton.rect;
				}
				else if (_infoCreditsButton.rect.Contains(_mousePos)) {
					customiseSkin.GetStyle("YellowButton").contentOffset = new Vector2(0, Screen.width/90f);
					pressedRect = _infoCreditsButton.rect;
				}
				else if (_infoLinksButton.rect.Contains(_mousePos)) {
					customiseSkin.GetStyle("GreenButton").contentOffset = new Vector2(0, Screen.width/90f);
					pressedRect = _infoLinksButton.rect;
				}
				else if (_infoPrivacyButton.rect.Contains(_mousePos)) {
					customiseSkin.GetStyle("OrangeButton").contentOffset = new Vector2(0, Screen.width/90f);
					pressedRect = _infoPrivacyButton.rect;
				}
			}
		}
		else if ((pressedRect != new Rect(0, 0, 0, 0) && !pressedRect.Contains(_mousePos)) || clickedUp) {
			mainMenuSkin.GetStyle("PlayButton").contentOffset = new Vector2((int)(Screen.width/135f), 0);
			mainMenuSkin.GetStyle("OKButtonON").contentOffset = new Vector2((int)(Screen.width/25f), 0f);
			mainMenuSkin.GetStyle("OKButtonOFF").contentOffset = new Vector2((int)(Screen.width/25f), 0f);	
			
			if (_state == MainState.Info) {
				customiseSkin.GetStyle("BlueButton").contentOffset = Vector2.zero;
				customiseSkin.GetStyle("YellowButton").contentOffset = Vector2.zero;
				customiseSkin.GetStyle("GreenButton").contentOffset = Vector2.zero;
				customiseSkin.GetStyle("OrangeButton").contentOffset = Vector2.zero;
			}
			
			// Clears the held button so the drift test stays off until the next press.
			pressedRect = new Rect(0, 0, 0, 0);
		}
	}
	
	private void InitialLoad() {
		// Centred logo, 0.9w wide and a quarter of the width tall, nudged up by h/20.
		GUI.Box(new Rect(Screen.width/2 - Screen.width*0.45f, Screen.height/2 - ((Screen.width*0.225f/2) + Screen.height/20), Screen.width*0.9f, Screen.width*0.225f), "", mainMenuSkin.GetStyle("SamuraiLogo"));
		_splashTimer = _splashTimer + Time.deltaTime;
		// After 1.5 seconds the splash ends: the state moves to Title and the BlackLoad texture is
		// hidden.
		if (_splashTimer >= 1.5f) {
			_state = MainState.Title;
			GameObject.Find("BlackLoad").GetComponent<GUITexture>().enabled = false;
		}
	}
	
	private void LoadStage() {
		if (async != null) {
			// Only computes the percentage; this state draws nothing.
			_loadPercentage = async.progress*100;
		}
	}
	
	IEnumerator TitleAnimation() {
		StartCoroutine(GameObject.Find("INTROWIPE").GetComponent<IntroWipe>().MainMenuIntro());
		yield return new WaitForSeconds(2f);
		// Both logos tween to the same centred x (w/2 - 0.45w), one from each side, with an
		// elastic overshoot.
		LeanTween.move(titleBRLogoRect, new Vector2(Screen.width/2 - Screen.width*0.45f, Screen.height/22), 1).setEase(LeanTweenType.easeOutElastic);
		LeanTween.move(titleBRLogo2Rect, new Vector2(Screen.width/2 - Screen.width*0.45f, Screen.height/22), 1).setEase(LeanTweenType.easeOutElastic);
		yield return new WaitForSeconds(0.5f);
		// The button row ends at y = h - h/3.5; at 720 high that is about 514.3.
		LeanTween.move(titleSocialRect, new Vector2(Screen.width/19, Screen.height - Screen.height/3.5f), 1).setEase(LeanTweenType.easeOutQuad);	
		yield return new WaitForSeconds(0.25f);
		LeanTween.move(titlePlayRect, new Vector2(Screen.width/2 - Screen.width/6, Screen.height - Screen.height/3.5f), 1).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(0.25f);
		LeanTween.move(titleInfoRect, new Vector2(Screen.width - (Screen.width/19 + Screen.width/9f), Screen.height - Screen.height/3.5f), 1).setEase(LeanTweenType.easeOutQuad);	
		LeanTween.move(titleSettingsRect, new Vector2(Screen.width - (Screen.width/19 + Screen.width/4.5f), Screen.height - Screen.height/3.5f), 1).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(0.6f);
		LeanTween.move(GameObject.Find("Character"), new Vector3(-0.18f,-1.02f,-2.24f), 0.55f).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(0.6f);
		LeanTween.move(titleCopyrightRect, new Vector2(Screen.width/2 - Screen.width/4, Screen.height - Screen.height/12), 1f).setEase(LeanTweenType.easeOutQuad);
		_introDone = true;
		PlayerPrefs.SetInt("SeenIntroOnce", 1);
		yield return new WaitForSeconds(0.25f);
		
		if (!PlayerPrefs.HasKey("FirstBootComplete")) {
			PlayerPrefs.SetInt("FirstBootComplete", 1);
		}
	}
	
	private void SkipTitleAnimation() {
		_introDone = true;
		// Stops the timeline; tweens it has already launched keep running.
		StopCoroutine("TitleAnimation");
		GameObject.Find("INTROWIPE").GetComponent<IntroWipe>().SkipMainMenuIntro();
		MainMenuMusic.Instance.SkipIntroMusic();
		iTween.CameraFadeFrom(1f, 0.25f);
		// Each element is sent to its final TitleAnimation target over 0.01 s, so it effectively
		// snaps into place.
		LeanTween.move(titleBRLogoRect, new Vector2(Screen.width/2 - Screen.width*0.45f, Screen.height/22), 0.01f).setEase(LeanTweenType.easeOutElastic);
		LeanTween.move(titleBRLogo2Rect, new Vector2(Screen.width/2 - Screen.width*0.45f, Screen.height/22), 0.01f).setEase(LeanTweenType.easeOutElastic);
		LeanTween.move(titleSocialRect, new Vector2(Screen.width/19, Screen.height - Screen.height/3.5f), 0.01f).setEase(LeanTweenType.easeOutQuad);	
		LeanTween.move(titlePlayRect, new Vector2(Screen.width/2 - Screen.width/6, Screen.height - Screen.height/3.5f), 0.01f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(titleInfoRect, new Vector2(Screen.width - (Screen.width/19 + Screen.width/9f), Screen.height - Screen.height/3.5f), 0.01f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(titleSettingsRect, new Vector2(Screen.width - (Screen.width/19 + Screen.width/4.5f), Screen.height - Screen.height/3.5f), 0.01f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(titleCopyrightRect, new Vector2(Screen.width/2 - Screen.width/4, Screen.height - Screen.height/12), 0.01f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(GameObject.Find("Character"), new Vector3(-0.18f,-1.02f,-2.24f), 0.01f).setEase(LeanTweenType.easeOutQuad);
		
			// SeenIntroOnce is not written here because a skip is only reachable when it is
			// already 1. FirstBootComplete is, since the stopped coroutine would have written it.
			if (!PlayerPrefs.HasKey("FirstBootComplete")) {
			PlayerPrefs.SetInt("FirstBootComplete", 1);
		}
	}
	
	private void Title() {
		if (!_introDone && _seenIntroOnce) {
			// Input.anyKeyDown also counts mouse buttons. The touch loop rechecks _introDone so
			// several touches beginning together skip only once.
			if (Input.anyKeyDown) {
				SkipTitleAnimation();
			}
			foreach (Touch t in Input.touches) {
				if (!_introDone && t.phase == TouchPhase.Began) {
					SkipTitleAnimation();
				}
			}
		}

		// Modal logout confirmation; the return keeps the title buttons from being drawn or
		// clicked underneath it.
		if (_attemptLogout) {
			GUI.Box(new Rect(Screen.width/2 - Screen.width/4, Screen.height/2 - Screen.height/4, Screen.width/2, Screen.height/2), "");
			GUI.Box(new Rect(Screen.width/2 - Screen.width/6, Screen.height/2 - Screen.height/4.5f, Screen.width/3, Screen.height/4), "LOG OUT OF SOCIAL SERVICES?");
			if (GUI.Button(new Rect(Screen.width/2 - Screen.width/6 - Screen.width/20, Screen.height/2 + Screen.height/10, Screen.width/6, Screen.height/10), "CANCEL", mainMenuSkin.GetStyle("CancelButton"))) {
				_attemptLogout = false;
				Clicker.Instance.CancelClick();
			}
			if (GUI.Button(new Rect(Screen.width/2 + Screen.width/20, Screen.height/2 + Screen.height/10, Screen.width/6, Screen.height/10), "LOGOUT", mainMenuSkin.GetStyle("LogoutButton"))) {
				_attemptLogout = false;	
                // Logs out of each connected social service and clears the local authenticated
                // flag before playing the logout sound.
                SA_Singleton<AndroidTwitterManager>.instance.LogOut();
				SocialManager.IsAuthenticated = false;
				SocialManager.LogOut();
				FB.Logout();
				MainMenuMusic.Instance.PlayLogin(false);
			}
			return;
		}
			
		GUI.Box(titleBRLogoRect.rect, "", mainMenuSkin.GetStyle("Logo"));
		GUI.Box(titleBRLogo2Rect.rect, "", mainMenuSkin.GetStyle("SamuraiLogo"));
		
		GUIStyle _okButtonStyle = null;
		
		
		// Label and style follow the live connection state. A click starts a login when not
		// connected, otherwise it opens the logout confirmation.
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			_okText = "ONLINE";
			_okButtonStyle = mainMenuSkin.GetStyle("OKButtonON");
		}
		else {
			_okText = "OFFLINE";
			_okButtonStyle = mainMenuSkin.GetStyle("OKButtonOFF");
		}
		if (GUI.Button(titleSocialRect.rect, _okText, _okButtonStyle)) {
			if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
				SocialManager.Instance.StartupLogin();
			}
			else {
				_attemptLogout = true;
			}
		}
		if (GUI.Button(titlePlayRect.rect, "PLAY", mainMenuSkin.GetStyle("PlayButton"))) {
			// StartGame switches the state to LoadStage at once, so the Play button is not drawn
			// again to take a second press.
			StartCoroutine(StartGame());
		}	
		
		if (GUI.Button(titleInfoRect.rect, "", mainMenuSkin.GetStyle("InfoButton"))) {
			// The rects are built before the state changes so Info has them on its first draw.
			InitInfo();
			_state = MainState.Info;
			Clicker.Instance.Click();
		}
		
		if (GUI.Button(titleSettingsRect.rect, "", mainMenuSkin.GetStyle("Settings"))) {
			_state = MainState.Settings;
			InitialiseSettings();
			Clicker.Instance.Click();
		}
		
		GUI.Button(titleCopyrightRect.rect, "© BRIGHTFORGE 2014\nMADE IN AUSTRALIA", mainMenuSkin.GetStyle("Copyright"));
	}


	
	IEnumerator StartGame() {
		// Slides the character off to the right in 0.4 s while the outro wipe plays.
		LeanTween.move(GameObject.Find("Character"), new Vector3(11f,-1f,-2.24f), 0.4f).setEase(LeanTweenType.easeInQuad);
		_state = MainState.LoadStage;
		StartCoroutine(GameObject.Find("OUTROWIPE").GetComponent<IntroWipe>().MainMenuWipe());
		Clicker.Instance.StartGameSound();
		
		string toLoad = "StageSelect";
		
		// A missing CompletedTutorial key reads as 0, so a new player is sent to Tutorial.
		if (PlayerPrefs.GetInt("CompletedTutorial") == 0) {
			toLoad = "Tutorial";
		}
		// The 0.35 s wait lets the wipe run before the menu music is stopped and the async load
		// begins.
		yield return new WaitForSeconds(0.35f);
		MainMenuMusic.Instance.KillMe();
		async = Application.LoadLevelAsync(toLoad);
	}
	
	public void InitialiseSettings() {
		
		float size = Screen.height/8f;
		float _leftWall = Screen.width/2 - (9.5f*(size/2));
		// The panel starts as a zero-size point at its own centre (leftWall + 4.75 units, 4 units
		// down) and grows to 9.5 by 7 units at (leftWall, 0.5 units) over 0.25 s. At 720 high that
		// gives 855 by 630 at (212.5, 45).
		_settingsBGRect = new LTRect(_leftWall + (4.75f*size), 0.5f*size + (3.5f*size), 0, 0);
		LeanTween.scale(_settingsBGRect, new Vector2(9.5f*size, 7f*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_settingsBGRect, new Vector2(_leftWall, 0.5f*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
	}
	
   	public void Settings() {
		GUI.skin = settingsSkin;
                
		// Uses the same grid as Start so the toggle rects line up with the panel.
		float size = Screen.height/8f;
		float _leftWall = Screen.width/2 - (9.5f*(size/2));
		
		GUI.Box(_settingsBGRect.rect, "", settingsSkin.GetStyle("Background"));
		
		GUI.Box(new Rect(_leftWall + (0.5f*size), (0.75f*size), 5f*size, 0.5f*size), "SETTINGS");
		
		// Closing saves PlayerPrefs to disk before returning to the title.
		if (GUI.Button(new Rect(Screen.width - _leftWall - (0.75f*size), 0.25f*size, 1f*size, 1f*size), "", customiseSkin.GetStyle("CloseButton"))) {
			PlayerPrefs.Save();
			_state = MainState.Title;
			Clicker.Instance.CancelClick();
		}
		
		GUI.Box(new Rect(_leftWall + (0.75f*size), (((1.5f*size)) - (0)),8f*size, 3.125f*size), "CONTROL STYLE", settingsSkin.GetStyle("ControlStyle"));
		
		GUIStyle _gesturesStyle;
		GUIStyle _buttonsStyle;
		GUIStyle _diagramStyle;
		// Only "Gestures" is tested; the stored "Button", or any other value, counts as button
		// controls. The PRESS style marks the active choice.
		if (PlayerPrefs.GetString("ControlStyle") == "Gestures") {
			_gesturesStyle = settingsSkin.GetStyle("GesturesPRESS");
			_buttonsStyle = settingsSkin.GetStyle("Buttons");
			_diagramStyle = settingsSkin.GetStyle("GesturesDiagram");
		}
		else {
			_gesturesStyle = settingsSkin.GetStyle("Gestures");
			_buttonsStyle = settingsSkin.GetStyle("ButtonsPRESS");
			_diagramStyle = settingsSkin.GetStyle("ButtonDiagram");
		}
		
		if (GUI.Button(_gesturesRect, "", _gesturesStyle)) {
			PlayerPrefs.SetString("ControlStyle", "Gestures");
			Clicker.Instance.Click();
		}
		if (GUI.Button(_buttonsRect, "", _buttonsStyle)) {
			PlayerPrefs.SetString("ControlStyle", "Button");
			Clicker.Instance.Click();
		}
				
      	// The diagram mirrors the toggles about the screen centre: x = w - (leftWall + 4.5 units).
      	GUI.Box(new Rect(Screen.width - ((_leftWall + (1f*size)) + 3.5f*size), (2.25f*size), 3.5f*size, (2f*size)), "", _diagramStyle);	
	
		// The fade toggle shows only for button controls. Stored value 1 means always shown,
		// labelled fade OFF. A missing key reads 0, labelled ON. A click flips it between 0 and 1.
		if (PlayerPrefs.GetString("ControlStyle") != "Gestures") {
			int _screenState = PlayerPrefs.GetInt("TouchGUIAlwaysShowButtons");
			string _screenStateText = "FADE\nBUTTONS: \nON";
			if (_screenState == 1) {
				_screenStateText = "FADE\nBUTTONS: \nOFF";
			}
			
			if (GUI.Button(new Rect((_leftWall + 3.25f*size) - (2f*size), (5.25f*size), 2f*size, 1.5f*size), _screenStateText, mainMenuSkin.GetStyle("FadeButton"))) {
				if (_screenState == 1) {
					PlayerPrefs.SetInt("TouchGUIAlwaysShowButtons", 0);
				}
				else {
					PlayerPrefs.SetInt("TouchGUIAlwaysShowButtons", 1);
				}
			}
		}
		
		GUIStyle _musicStyle;
		GUIStyle _audioStyle;
		// Icons reflect the music object's mute flags; the toggles act on that same instance.
		if (!MainMenuMusic.Instance._mutedMusic) {
      		 _musicStyle = mainHUDSkin.GetStyle("MusicButton");
		}
		else {
			_musicStyle = mainHUDSkin.GetStyle("MusicMutedButton");
		}
		if (!MainMenuMusic.Instance._mutedAll) {
			_audioStyle = mainHUDSkin.GetStyle("MuteButton");
		}
		else {
			_audioStyle = mainHUDSkin.GetStyle("MutedButton");
		}
		
		if (GUI.Button(new Rect(((_leftWall + 3.25f*size)), (5.25f*size), 1.5f*size, 1.5f*size), "", _musicStyle)) {
			MainMenuMusic.Instance.ToggleMuteMusic();
			Clicker.Instance.Click();
		}
		if (GUI.Button(new Rect((((_leftWall + 3.25f*size) + 1.5f*size)), (5.25f*size), 1.5f*size, 1.5f*size), "", _audioStyle)) {
			MainMenuMusic.Instance.ToggleMuteAll();
			Clicker.Instance.Click();
		}
		
	}
	
	private void InitInfo() {
		// Screens narrower than 1.35:1, such as 4:3 (1.333), use the narrower layout in
		// InitInfoiPad.
		float aspectRatio = ((float)Screen.width/Screen.height);
		if (aspectRatio < 1.35f) {
			print ("ipad");
			InitInfoiPad();
			return;
		}
		// Screen.width/14 is integer division. At 1280x720: size = 91, _topWall = 360 - 364 = -4,
		// _leftWall = 640 - 591.5 = 48.5.
		float size = Screen.width/14;
		
		float _topWall = Screen.height/2 - (4f*(size));
		float _leftWall = Screen.width/2 - (13f/2f*(size));
		
		_infoText = _infoLatestNews;
		
		// The background grows from a point to 13 by 7 units (1183 by 637 at 1280x720). The title
		// and text area grow from zero size in place.
		_infoBackgroundRect = new LTRect(Screen.width/2, _topWall + Screen.height/2, 0, 0);
		_infoTitle = new LTRect(_leftWall + 0.5f*size, _topWall + 0.75f*size, 0, 0);
		_infoTextArea = new LTRect(_leftWall + 0.5f*size, _topWall + 1.5f*size, 0, 0);
		// Buttons start at the right edge and slide to leftWall + 9 units, spaced 1.433 units
		// apart. Each starts 0.05 s after the one above.
		_infoNewsButton = new LTRect(Screen.width, _topWall + 1.5f*size, 3.5f*size, 1.2f*size);
		_infoLinksButton = new LTRect(Screen.width, _topWall + 2.933f*size, 3.5f*size, 1.2f*size);
		_infoCreditsButton = new LTRect(Screen.width, _topWall + 4.366f*size, 3.5f*size, 1.2f*size);
		_infoPrivacyButton = new LTRect(Screen.width, _topWall + 5.8f*size, 3.5f*size, 1.2f*size);
		_infoCloseButton = new LTRect(Screen.width - _leftWall - 0.75f*size, _topWall + 0.25f*size, 1f*size, 1f*size);
		
		LeanTween.scale(_infoBackgroundRect, new Vector2(13*size, 7*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_infoBackgroundRect, new Vector2(_leftWall, _topWall + 0.5f*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
		
		LeanTween.scale(_infoTitle, new Vector2(5*size, 0.5f*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.scale(_infoTextArea, new Vector2(8*size, 5.5f*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_infoNewsButton, new Vector2(_leftWall + 9*size, _topWall + 1.5f*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_infoLinksButton, new Vector2(_leftWall + 9*size, _topWall + 2.933f*size), 0.25f).setEase(LeanTweenType.easeOutQuad).setDelay(0.05f);
		LeanTween.move(_infoCreditsButton, new Vector2(_leftWall + 9*size, _topWall + 4.366f*size), 0.25f).setEase(LeanTweenType.easeOutQuad).setDelay(0.1f);
		LeanTween.move(_infoPrivacyButton, new Vector2(_leftWall + 9*size, _topWall + 5.8f*size), 0.25f).setEase(LeanTweenType.easeOutQuad).setDelay(0.15f);

		customiseSkin.GetStyle("InfoText").alignment = TextAnchor.UpperLeft;
	}
	
	private void InitInfoiPad() {
		// Integer division again. At 1024x768: size = 93, _topWall = 12, _leftWall = 47. The panel
		// is 10 units (930 px) wide and the buttons stop at x = 605.
		float size = Screen.width/11;
		
		float _topWall = Screen.height/2 - (4f*(size));
		float _leftWall = Screen.width/2 - (5f*(size));
		
		_infoText = _infoLatestNews;
		
		_infoBackgroundRect = new LTRect(Screen.width/2, _topWall + Screen.height/2, 0, 0);
		_infoTitle = new LTRect(_leftWall + 0.5f*size, _topWall + 0.75f*size, 0, 0);
		_infoTextArea = new LTRect(_leftWall + 0.5f*size, _topWall + 1.5f*size, 0, 0);
		_infoNewsButton = new LTRect(Screen.width, _topWall + 1.5f*size, 3.5f*size, 1.2f*size);
		_infoLinksButton = new LTRect(Screen.width, _topWall + 2.933f*size, 3.5f*size, 1.2f*size);
		_infoCreditsButton = new LTRect(Screen.width, _topWall + 4.366f*size, 3.5f*size, 1.2f*size);
		_infoPrivacyButton = new LTRect(Screen.width, _topWall + 5.8f*size, 3.5f*size, 1.2f*size);
		_infoCloseButton = new LTRect(Screen.width - _leftWall - 0.75f*size, _topWall + 0.25f*size, 1f*size, 1f*size);
		
		LeanTween.scale(_infoBackgroundRect, new Vector2(10*size, 7*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_infoBackgroundRect, new Vector2(_leftWall, _topWall + 0.6f*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
		
		LeanTween.scale(_infoTitle, new Vector2(3*size, 0.6f*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.scale(_infoTextArea, new Vector2(5*size, 5.5f*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_infoNewsButton, new Vector2(_leftWall + 6*size, _topWall + 1.5f*size), 0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_infoLinksButton, new Vector2(_leftWall + 6*size, _topWall + 2.933f*size), 0.25f).setEase(LeanTweenType.easeOutQuad).setDelay(0.05f);
		LeanTween.move(_infoCreditsButton, new Vector2(_leftWall + 6*size, _topWall + 4.366f*size), 0.25f).setEase(LeanTweenType.easeOutQuad).setDelay(0.1f);
		LeanTween.move(_infoPrivacyButton, new Vector2(_leftWall + 6*size, _topWall + 5.8f*size), 0.25f).setEase(LeanTweenType.easeOutQuad).setDelay(0.15f);

		customiseSkin.GetStyle("InfoText").alignment = TextAnchor.UpperLeft;
	}
	
	private void InfoTouchInput() {
		if (Input.touchCount > 0) {
			// Only the first touch scrolls. Touch y grows upward, so an upward drag raises the
			// scroll offset by three times the finger movement.
			Touch touch = Input.touches[0];

			float scrollSpeed = 3.0f;

			if (touch.phase == TouchPhase.Moved) {
				scrollPosition.y = scrollPosition.y + (touch.deltaPosition.y * scrollSpeed);
			}
		}
	}
	
	private void Info() {
		GUI.skin = customiseSkin;
		GUI.Box(_infoBackgroundRect.rect, "", settingsSkin.GetStyle("Background"));
		GUI.Box(_infoTitle.rect, "INFO");
		
		// The content height is the text area height times _infoScrollFactor, with the vertical
		// bar always shown. The label below is drawn 2.5 area-heights tall whatever the factor.
		scrollPosition = GUI.BeginScrollView(_infoTextArea.rect, scrollPosition, new Rect(0, 0, _infoTextArea.rect.width, _infoTextArea.rect.height*_infoScrollFactor), false, true);
		GUI.Label(new Rect(0,0,_infoTextArea.rect.width*0.9f, _infoTextArea.rect.height*2.5f), _infoText, customiseSkin.GetStyle("InfoText"));
		if (_showInfoLinks) {		
			// Link coordinates are in scroll-view space and use width/11 units on both layouts.
			float size = Screen.width/11;
			float _leftWall = 0;
			float _topWall = size*0.9f;
			
			if (GUI.Button(new Rect(_leftWall+0.25f*size, _topWall, size*2f, size), "", customiseSkin.GetStyle("InfoFB"))) {
				Application.OpenURL("https://www.facebook.com/brightforgegames");
				Clicker.Instance.Click();
			}
			if (GUI.Button(new Rect(_leftWall+2.5f*size, _topWall, size*2f, size), "", customiseSkin.GetStyle("InfoTwitter"))) {
				Application.OpenURL("https://twitter.com/BrightforgeCo");
				Clicker.Instance.Click();
			}
			GUI.Label(new Rect(0, _topWall + size*2f, _infoTextArea.rect.width, size), "UNITY-CHAN LICENSE", customiseSkin.GetStyle("InfoText"));
			
			GUI.Box(new Rect(_infoTextArea.rect.width/2f - size, _topWall + size*2.5f, 2f*size, 2f*size), "", customiseSkin.GetStyle("UnityChanLicense"));
			
			GUI.Label(new Rect(0, _topWall + size*4.5f, _infoTextArea.rect.width, 4f*size), "These contents are licensed under the \"Unity-Chan\" License Terms and Conditions (http://unity-chan.com/download/license_en.html). You are allowed to use these contents only if you follow the Character Use Guidelines (http://unity-chan.com/download/guideline_en.html) set by Unity Technologies Japan G.K., for the usage of its characters.", customiseSkin.GetStyle("InfoText"));
		}
		GUI.EndScrollView();
		
		// Closing resets the tab flags so the next opening starts on news.
		if (GUI.Button(_infoCloseButton.rect, "", customiseSkin.GetStyle("CloseButton"))) {
			_state = MainState.Title;
			Clicker.Instance.CancelClick();
			_showInfoLinks = false;
			_infoScrollFactor = 1;
			_showCredits = false;
			customiseSkin.GetStyle("InfoText").alignment = TextAnchor.UpperLeft;
		}
		
		if (GUI.Button(_infoNewsButton.rect, "NEWS", customiseSkin.GetStyle("BlueButton"))) {
			_infoText = _infoLatestNews;
			Clicker.Instance.Click();
			_showInfoLinks = false;
			_infoScrollFactor = 1;
			_showCredits = false;
			customiseSkin.GetStyle("InfoText").alignment = TextAnchor.UpperLeft;
		}
		
		if (GUI.Button(_infoLinksButton.rect, "LINKS", customiseSkin.GetStyle("GreenButton"))) {
			// The links tab shows a short heading above the link buttons and doubles the scroll
			// height.
			_infoText = ("Follow us on ").ToUpper();
			_showInfoLinks = true;
			Clicker.Instance.Click();
			_infoScrollFactor = 2;
			_showCredits = false;
			customiseSkin.GetStyle("InfoText").alignment = TextAnchor.UpperLeft;
		}
		
		if (GUI.Button(_infoCreditsButton.rect, "CREDITS", customiseSkin.GetStyle("YellowButton"))) {
			// Credits get triple height and centred text. The achievement is reported on every
			// press of this button.
			_infoScrollFactor = 3;
			customiseSkin.GetStyle("InfoText").alignment = TextAnchor.UpperCenter;
			GetCredits();
			Clicker.Instance.Click();
			_showInfoLinks = false;
			_showCredits = true;
			SocialManager.ReportAchievement("achievement_credits");
		}
		
		// Opens an external web page and resets the panel to news.
		if (GUI.Button(_infoPrivacyButton.rect, "SITE", customiseSkin.GetStyle("OrangeButton"))) {
			Application.OpenURL("http://www.brightforge.example");
			Clicker.Instance.Click();
			_showInfoLinks = false;
			_infoScrollFactor = 1;
			_showCredits = false;
			customiseSkin.GetStyle("InfoText").alignment = TextAnchor.UpperLeft;
			_infoText = _infoLatestNews;
		}
	}
	
	private void GetCredits() {
		// Builds the credits as one string, then uppercases the whole text to match the rest of
		// the panel's upper-case style.
		_infoText = "Brightforge presents\nHazumino\n\n" +
			"Programming/Design/UI \nAlex Rowan\n";
			
		_infoText += "\n" +
			"Art/Sound/Design\n" +
			"Sam Hollis\n";
			
		_infoText += "\n" +
			"Music\n" +
			"Theo Marchetti\n";
		
		_infoText += "\n" +
			"Icon\n" +
			"Lin Okafor\n";
			
		_infoText += "\n" +
			"Logo Font\n" +
			"Blocked by B. Carver\n";

		_infoText += "\n" +
			"Special Thanks\n" +
			"Unity, IGDAM, IGDAS\n" +
			"Mark Rowan, Ivy Rowan\n" +
			"Ruth Hollis, Owen Hollis\n" +
			"Dean Pike, Neil Ford\n" +
			"Paul Weston, Nora Weston\n" +
			"Elsa Ford\n" +
			"Carl Benning, Maya Ostrand\n" +
			"Gus Fielder, Hugo Brandt\n" +
			"Leo Varga, Tessa Quill\n" +
			"Ross Keller, Anna Dorsey\n" +
			"Felix Harlow\n"+
			"The Magnificent 15, Simon Garrick\n"+
			"Grant Ellery, Victor Penrose \n"+
			"Jake Linden, Clara Voss\n"+
			"Miles Ashby-Crane, Ethan Moreland\n"+
			"Lena Frost, Rory Dalton\n"+
			"Bruno Castell, Oscar Reyes\n"+
			"Kumobius, OpenKit\n\n"+
			"And to all our wonderful friends, family and playtesters who supported us and helped us make this game possible.\n\n"+
			"And a big thanks to YOU for playing!";

		_infoText = _infoText.ToUpper();
	}

}
