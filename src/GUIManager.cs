/*
 * Draws the in-game HUD, the pause menu and the run-over screen with immediate-mode GUI, picking
 * one by the guiState value that OnGUI switches on. Other code reaches the single instance through
 * the static Instance property and runs ActivateGameOver as a coroutine. That coroutine fades the
 * camera, switches to GameOver and starts TickDistance, which counts the shown distance down while
 * filling a bridge of up to 20 pieces. A touch or the space key during the count calls
 * SkipTicking, and both paths can hand over to the stage unlock view through ShowNewWorldScreen.
 * Scores, coins and flags are read from BlockManager.Instance whenever a panel is drawn.
 */
using UnityEngine;
using System.Collections;

public class GUIManager : MonoBehaviour {

    /// <summary>
    /// Selects the panel OnGUI draws. StageUnlock has no case there, so this class draws nothing
    /// while the unlock view is open, and Update ignores escape in both GameOver and StageUnlock.
    /// </summary>
    public enum GUIState {
        Default,
        GameOver,
        Paused,
        StageUnlock
    }

    /// <summary>
    /// Set in Awake and cleared in OnApplicationQuit; Instance returns it, so it is null before
    /// Awake has run.
    /// </summary>
    private static GUIManager _instance;
    public GUIState guiState;
    /// <summary>
    /// Read only by GameOver: when true, the run-over panel draws the highlight overlay and labels
    /// the high-score row NEW HIGHSCORE in black.
    /// </summary>
    public bool newHighScore;

    GUIText _scoreText;
    GUIText _coinText;

    public Texture2D fadeTextureBlack;
    public Texture2D fadeTextureWhite;

    public GUISkin mainHUDSkin;
    public GUISkin gameOverSkin;

    Texture2D _currentPointTexture;
    /// <summary>
    /// Cycled by TickDistance as the PointEffect background using indices 0 to 3, so the array
    /// needs at least four entries.
    /// </summary>
    public Texture2D[] pointTextures;
    /// <summary>
    /// Set by ActivateGameOver. Once it is true, Default still updates the score and coin text but
    /// stops drawing the pause button.
    /// </summary>
    public bool _hidePause = false;
    /// <summary>
    /// Distance shown on the run-over panel. TickDistance lowers it step by step, and both that
    /// loop and SkipTicking leave it at finalDist.
    /// </summary>
    int _tickingDistance;
    /// <summary>
    /// Number of bridge squares GameOver draws in a row.
    /// </summary>
    int numBridgePieces;
    /// <summary>
    /// True only while the countdown loop runs; Update uses it to accept the skip input.
    /// </summary>
    bool _isTicking=false;

    /// <summary>
    /// Pause button square, width/18 pixels on a side, centred horizontally and starting one size
    /// above the top edge so RevealPause can slide it down to y 0. For example, a 720-wide screen
    /// gives 40 px at x 340, y -40. The field initializer fixes these sizes, using integer
    /// division, when the object is constructed.
    /// </summary>
    LTRect _pauseRect = new LTRect(Screen.width/2-Screen.width/36,-Screen.width/18,Screen.width/18,Screen.width/18);

    /// <summary>
    /// Set by the OFFLINE ranking button. While it is true, the run-over panel shows only the login
    /// prompt.
    /// </summary>
    bool _offlineRankingPressed;
    /// <summary>
    /// Checked first by GameOver. While it is true, only the Twitter confirmation popup is drawn,
    /// and its OKAY button clears the flag.
    /// </summary>
    public bool androidTweetSent = false;

    void Awake()
    {
        // Assigned in Awake so that other components can already reach Instance from their own
        // Start.
        _instance = this;
    }

    void Start()
    {
        // Keeps one of two GUIText groups. Screens taller than 1100 pixels disable GUITEXT, and
        // all others disable GUITEXTLARGE. GameObject.Find only returns active objects, so both
        // groups must exist and be active here.
        if (Screen.height > 1100)
        {
            GameObject.Find("GUITEXT").SetActive(false);
        }
        else
        {
            GameObject.Find("GUITEXTLARGE").SetActive(false);
        }

        // Cached once, because Default writes to both texts on every GUI event.
        _scoreText = GameObject.Find("ScoreText").GetComponent<GUIText>();
        _coinText = GameObject.Find("CoinText").GetComponent<GUIText>();

        // Font sizes scale with screen width so text keeps its proportion. For example, at 720 px
        // MenuButton gets 36 and PauseTitle gets 71 (720 / 10.1 = 71.28, truncated).
        gameOverSkin.GetStyle("RankingOffline").fontSize = (int)(Screen.width / 30f);
        gameOverSkin.GetStyle("Popup").fontSize = (int)(Screen.width / 35f);
        gameOverSkin.GetStyle("MenuButton").fontSize = (int)(Screen.width / 20f);
        mainHUDSkin.GetStyle("PauseTitle").fontSize = (int)(Screen.width / 10.1f);
        mainHUDSkin.GetStyle("ResumeButton").fontSize = (int)(Screen.width / 22f);
        mainHUDSkin.GetStyle("RetryButton").fontSize = (int)(Screen.width / 22f);
        gameOverSkin.GetStyle("Box").fontSize = (int)(Screen.width / 20f);
        gameOverSkin.GetStyle("ScoreLabel").fontSize = (int)(Screen.width / 40f);
        gameOverSkin.GetStyle("Button").fontSize = (int)(Screen.width / 22f);

        // Half of width/15, so a 720-wide screen gives 24.
        gameOverSkin.GetStyle("RankingButton").fontSize = (int)((Screen.width / 15f) / 2f);

        // Makes the pause button transparent almost at once, so it stays invisible until
        // RevealPause fades it in.
        LeanTween.alpha(_pauseRect, 0f, 0.001f);
    }

    /// <summary>
    /// Fades the pause button to full alpha over one second while sliding it down to y 0 with
    /// ease-out, keeping the x set in _pauseRect.
    /// </summary>
    public void RevealPause()
        {
        LeanTween.alpha(_pauseRect, 1f,1f).setDelay(0.001f);
            LeanTween.move(_pauseRect, new Vector2(Screen.width/2-Screen.width/36,0f), 1f).setEase(LeanTweenType.easeOutQuad);

        }

    void Update () {

        // Return reloads the current level in any state, including while paused.
        if (Input.GetKeyDown("return")) {
            Application.LoadLevel(Application.loadedLevel);
        }

        // Escape pauses only from Default or Paused. It moves HighscoreText to (-30,-20,0), hides
        // the guide text and sets the camera's TouchInput paused flag. Time itself is stopped
        // later, by Paused on its first draw.
        if (guiState != GUIState.GameOver && guiState != GUIState.StageUnlock)
        {
            if (Input.GetKeyDown("escape"))
            {
                GameObject.Find("HighscoreText").transform.position = new Vector3(-30,-20,0);
                guiState = GUIState.Paused;
                Guide.Instance.HideText();
                Camera.main.GetComponent<TouchInput>().paused = true;
            }
        }

        // While the countdown runs, a new first touch or the space key finishes it at once through
        // SkipTicking.
        if (_isTicking) {
            if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetKeyDown("space")) {  
                SkipTicking();
            }  
        }

    }

    /// <summary>
    /// Runs once per GUI event, often several times a frame, so each panel method redraws its
    /// controls and checks its buttons on every call.
    /// </summary>
    void OnGUI() {
        switch (guiState) {
        case GUIState.Default:
            Default();
            break;
        case GUIState.Paused:
            Paused();
            break;
        case GUIState.GameOver:
            GameOver();
            break;
        }
    }

    /// <summary>
    /// Refreshes the score and coin GUIText objects, then draws the pause button unless _hidePause
    /// is set.
    /// </summary>
    void Default() {

        GUI.skin = mainHUDSkin;

        _scoreText.text = string.Empty+BlockManager.Instance._score;
        _coinText.text = string.Empty+BlockManager.Instance.coins;

        if (_hidePause) {
            return;
        }

        // The button follows _pauseRect while its tween runs. A press pauses only after
        // BlockManager reports the run started; before that it does nothing.
        if (GUI.Button(_pauseRect.rect, string.Empty, mainHUDSkin.GetStyle("PauseIcon"))) {
            if (BlockManager.Instance.started)
            {

                // Moves HighscoreText and INTROWIPE to (-30,-20,0); the escape path moves only
                // HighscoreText.
                GameObject.Find("HighscoreText").transform.position = new Vector3(-30,-20,0);
                GameObject.Find("INTROWIPE").transform.position = new Vector3(-30,-20,0);

                Guide.Instance.HideText();
                guiState = GUIState.Paused;
                Camera.main.GetComponent<TouchInput>().paused = true;
                Clicker.Instance.Click();
            }

        }


    }

    /// <summary>
    /// Sets Time.timeScale to 0 on every draw, so the game stays frozen until a button sets it back
    /// to 1. It then draws a full-screen backdrop, the title, the high score, the distance, two
    /// audio toggles and three buttons.
    /// </summary>
    void Paused() {
        Time.timeScale = 0f;

        GUI.skin = mainHUDSkin;

        GUI.Box(new Rect(0,0, Screen.width, Screen.height), string.Empty, mainHUDSkin.GetStyle("ScoreBG"));

        GUI.skin = gameOverSkin;
        GUI.Box(new Rect(Screen.width/15, (Screen.height/7.5f), Screen.width/2, Screen.height/8), "PAUSED", mainHUDSkin.GetStyle("PauseTitle"));

        GUI.Box(new Rect(Screen.width/8.5f, Screen.height/2-Screen.height/8, Screen.width/4, (Screen.height/8)), "HIGH SCORE", gameOverSkin.GetStyle("ScoreLabel"));
        string offOrScore = string.Empty+BlockManager.Instance.highScore;
        // Any negative high score is shown as OFF on this panel.
        if (BlockManager.Instance.highScore < 0)
        {
            offOrScore = "OFF";
        }

        GUI.Box(new Rect(Screen.width/8.5f+Screen.width/3.8f, Screen.height/2-Screen.height/8, Screen.width/4, (Screen.height/8)), offOrScore);

        GUI.Box(new Rect(Screen.width/8.5f, Screen.height/2, Screen.width/4, (Screen.height/8)), "DISTANCE TO NEXT ", gameOverSkin.GetStyle("ScoreLabel"));
        GUI.Box(new Rect(Screen.width/8.5f+Screen.width/3.8f, Screen.height/2, Screen.width/4, (Screen.height/8)), string.Empty+BlockManager.Instance.distance);


        // Each audio button's style follows its current mute flag, so a toggle shows its new icon
        // on the next draw.
        GUIStyle _musicStyle;
        GUIStyle _sfxStyle;
        if (!AudioManager.Instance._mutedMusic)
        {
            _musicStyle = mainHUDSkin.GetStyle("MusicButton");
        }
        else
        {
            _musicStyle = mainHUDSkin.GetStyle("MusicMutedButton");
        }
        
        if (!AudioManager.Instance._mutedAll)
        {
            _sfxStyle = mainHUDSkin.GetStyle("MuteButton");
        }
        else
        {
            _sfxStyle = mainHUDSkin.GetStyle("MutedButton");
        }

        if (GUI.Button(new Rect((Screen.width/6), ((Screen.height/2)+((Screen.height/8)+(Screen.height/13))), (Screen.width/8), (Screen.width/8)), string.Empty, _musicStyle)) {
            AudioManager.Instance.ToggleMuteMusic();
            Clicker.Instance.Click();
        }

        if (GUI.Button(new Rect((Screen.width/6+Screen.width/8), ((Screen.height/2)+((Screen.height/8)+(Screen.height/13))), (Screen.width/8), (Screen.width/8)), string.Empty, _sfxStyle)) {
            AudioManager.Instance.ToggleMuteAll();
            Clicker.Instance.Click();
        }

        // Vertical gap used to space the three right-hand buttons: the screen height minus three
        // button heights of width/6, split four ways in integer math. A 720x1280 screen gives
        // (1280 - 360) / 4 = 230.
        float _buttonY = (Screen.height - 3*(Screen.width/6))/4;

        //retry button
        if (GUI.Button(new Rect(Screen.width - ((Screen.width/13)+(Screen.width/3)), (Screen.height/2) - ((Screen.width/6)+(Screen.width/12)+_buttonY), Screen.width/3, Screen.width/6), string.Empty, mainHUDSkin.GetStyle("RetryButton"))) {
            // Restores time before reloading, because Time.timeScale is global and keeps its value
            // across a level load.
            Time.timeScale=1f;
            Application.LoadLevel(Application.loadedLevel);
            Clicker.Instance.Click();
        }
        
        //resume button
        if (GUI.Button(new Rect(Screen.width - ((Screen.width/13)+(Screen.width/3)), (Screen.height/2) - Screen.width/12, Screen.width/3, Screen.width/6), string.Empty, gameOverSkin.GetStyle("ReplayButton"))) {
            // Resume restores time, clears the touch pause flag and returns to Default without
            // reloading.
            Time.timeScale=1f;
            TouchInput.Instance.paused = false;
            guiState = GUIState.Default;          
            Clicker.Instance.Click();           
        }

        //stage select button
        if (GUI.Button(new Rect(Screen.width - ((Screen.width/13)+(Screen.width/3)), (Screen.height/2) + ((Screen.width/12+_buttonY)), Screen.width/3, Screen.width/6), string.Empty, gameOverSkin.GetStyle("StageButton"))) {
            // Time is restored before StageSelect loads so that the next scene does not start
            // frozen.
            Time.timeScale=1f;
            Application.LoadLevel("StageSelect");
            
            Clicker.Instance.Click();         
        }

    }

    /// <summary>
    /// Must be started with StartCoroutine. It computes progress, flashes white, hides the guide
    /// text and the pause button, and waits 0.04 s. It then takes a social screenshot when a
    /// SocialManager exists, waits 2 s, switches to GameOver, starts the countdown and swaps the
    /// fade to the black texture.
    /// </summary>
    public IEnumerator ActivateGameOver() {
        BlockManager.Instance.CalculateProgress();

        iTween.CameraFadeAdd(fadeTextureWhite);
        iTween.CameraFadeFrom(1f, 0.04f);
    
        Guide.Instance.HideText();

        _hidePause = true;

        yield return new WaitForSeconds(0.04f);

        if (SocialManager.Instance != null)
        {

            SocialManager.CaptureSocialScreenShot();
        }

        yield return new WaitForSeconds(2f);

        //Show GameOver Menu
        guiState = GUIState.GameOver;
        // Cleared so that no leftover sparkle frame shows before TickDistance starts cycling
        // textures.
        gameOverSkin.GetStyle("PointEffect").normal.background = null;
        StartCoroutine(TickDistance());

        iTween.CameraFadeSwap(fadeTextureBlack);
        iTween.CameraFadeTo(5f, 5f);
    }

    /// <summary>
    /// Shows the stage image and computes the starting bridge from stored progress. A full bridge
    /// skips counting. Otherwise it waits 0.5 s and counts _tickingDistance down from distance to
    /// finalDist, adding a piece for each five percent of totalDist counted.
    /// </summary>
    public IEnumerator TickDistance() {

        gameOverSkin.GetStyle("ThisWorld").normal.background = BlockManager.Instance.stageImage;

        // Units counted per bridge piece: with a totalDist of 2000 this is 100. Any totalDist
        // under 20 gives 0, and then every tick adds a piece.
        int fivePercentOfTotalDist = (int)(BlockManager.Instance.totalDist*0.05f);

        // Bridge pieces from saved progress, floored and capped at 20. For example, progress 700
        // of 2000 gives 20 * 0.35 = 7.
        numBridgePieces = Mathf.Min(20, (int)(20f*((float)BlockManager.Instance.progress/BlockManager.Instance.totalDist)));

        // A full bridge shows distance 0 and skips both the count and the unlock check.
        if (numBridgePieces == 20) {
            _tickingDistance = 0;
            yield return null;
        } 

        else {

            _tickingDistance = BlockManager.Instance.distance;
            int distToReach = BlockManager.Instance.finalDist;

            yield return new WaitForSeconds(0.5f);

            // WaitForSeconds of 0.001 s still waits at least one frame, so the count moves at most
            // one tick per frame.
            float tickTime = 0.001f; //start tick time
            // Step size is one thousandth of the target, with a minimum of 1. A finalDist of 4500
            // gives 4, and a finalDist of 800 gives 1.
            int tickAmount = Mathf.Max(1, distToReach / 1000); //amount ticked per count
            BlockManager.Instance.AccumulationSoundLoop();

            int countingTicks=0;
            int k = 0;
            _isTicking = true;
            while (_tickingDistance >= distToReach) {
                _tickingDistance -= tickAmount;
                countingTicks += tickAmount;
                // Each time the counted amount reaches fivePercentOfTotalDist, one piece is added
                // and the tally restarts at zero, dropping any overshoot.
                if (countingTicks >= fivePercentOfTotalDist)
                {
                    numBridgePieces ++;
                    countingTicks = 0;
                }

                // Cycles the sparkle through pointTextures 0, 1, 2, 3 on each tick.
                gameOverSkin.GetStyle("PointEffect").normal.background = pointTextures[k++];
                if (k>=4)
                {
                    k=0;
                }

                yield return new WaitForSeconds(tickTime);
                // SkipTicking has already set the end state.
                if (!_isTicking) yield break;
            }
            // Normal end: stops ticking, snaps to the target, stops the audio source on
            // BlockManager's object and clears the sparkle.
            _isTicking = false;
            _tickingDistance = distToReach;
            BlockManager.Instance.audio.Stop();
            gameOverSkin.GetStyle("PointEffect").normal.background = null;

            // Only a target of 0 together with a newly unlocked world fills the bridge and, after
            // 0.2 s, opens the unlock view.
            if (distToReach == 0 && BlockManager.Instance.unlockedNewWorld) {
                numBridgePieces = 20;
                yield return new WaitForSeconds(0.2f);
                ShowNewWorldScreen(true);
            }

        }
    }

    /// <summary>
    /// Jumps straight to the end state. The bridge here counts progress plus this run's score,
    /// capped at 20. As at the end of TickDistance, the unlock view opens only for a target of 0
    /// with a newly unlocked world.
    /// </summary>
    void SkipTicking() {
        // Clearing this first makes a running TickDistance loop leave after its current wait.
        _isTicking = false;

        int distToReach = BlockManager.Instance.finalDist;
        // For example, progress 700 plus score 300 out of a totalDist of 2000 gives 20 * 0.5 = 10
        // pieces.
        numBridgePieces = Mathf.Min(20, (int)(20f*((float)(BlockManager.Instance.progress+BlockManager.Instance._score)/BlockManager.Instance.totalDist)));

        _tickingDistance = distToReach;
        BlockManager.Instance.audio.Stop();
        gameOverSkin.GetStyle("PointEffect").normal.background = null;

        if (distToReach == 0 && BlockManager.Instance.unlockedNewWorld)
        {
            numBridgePieces = 20;
            ShowNewWorldScreen(true);
        }
    }

    /// <summary>
    /// Draws one of three views, in this order of precedence: the Twitter confirmation, the offline
    /// leaderboard prompt, or the results panel with the score, the counting distance, the bridge,
    /// the high score, the coin total and the action buttons.
    /// </summary>
    void GameOver() {

        GUI.skin = gameOverSkin;

        if (androidTweetSent)
        {
            GUI.Box(new Rect(Screen.width/2-Screen.width/4,Screen.height/2 - Screen.height/3.1f, Screen.width/2, Screen.height/2f), string.Empty, gameOverSkin.GetStyle("Popup"));

            GUI.Box(new Rect(Screen.width/2-Screen.width/4,Screen.height/2 - Screen.height/3.1f, Screen.width/2, Screen.height/3), "SCORE POSTED TO TWITTER!", gameOverSkin.GetStyle("Popup"));
    
            if (GUI.Button(new Rect(Screen.width/2-Screen.width/12, Screen.height/2.2f, Screen.width/6, Screen.width/12), "OKAY", gameOverSkin.GetStyle("ConfirmButton")))
            {
                androidTweetSent = false;
                Clicker.Instance.Click();
            }
        }

        else if (_offlineRankingPressed)
        {
            GUI.Box(new Rect(Screen.width/2-Screen.width/3,Screen.height/2 - Screen.height/3, Screen.width/1.5f, Screen.height/1.5f), string.Empty, gameOverSkin.GetStyle("Popup"));

            GUI.Box(new Rect(Screen.width/2-Screen.width/4,Screen.height/2 - Screen.height/3.1f, Screen.width/2, Screen.height/3), "OFFLINE\n\nYOU MUST BE LOGGED IN TO USE LEADERBOARDS. RETURN TO MAIN MENU AND LOGIN?", gameOverSkin.GetStyle("Popup"));
    
            // CANCEL only closes the prompt; MENU loads MainMenu directly.
            if (GUI.Button(new Rect(Screen.width/2-Screen.width/6-Screen.width/20, Screen.height/1.7f, Screen.width/6, Screen.width/12), "CANCEL", gameOverSkin.GetStyle("CancelButton")))
            {
                _offlineRankingPressed = false;
                Clicker.Instance.CancelClick();
            }

            if (GUI.Button(new Rect(Screen.width/2+Screen.width/20, Screen.height/1.7f, Screen.width/6, Screen.width/12), "MENU", gameOverSkin.GetStyle("ConfirmButton")))
            {
                Application.LoadLevel("MainMenu");
            }
        }

        else
        {

       

        GUI.Box(new Rect(Screen.width/15, (Screen.height/10f), Screen.width/2, Screen.height/8), "RUN OVER", mainHUDSkin.GetStyle("PauseTitle"));

        GUI.Box(new Rect(Screen.width/8.5f, Screen.height/8f + Screen.height/8, Screen.width/4, (Screen.height/8)), "SCORE ", gameOverSkin.GetStyle("ScoreLabel"));

        GUI.Box(new Rect(Screen.width/8.5f+Screen.width/3.8f, Screen.height/8f + Screen.height/8, Screen.width/4, (Screen.height/8)), string.Empty+BlockManager.Instance._score);

        // Sparkle square whose background TickDistance animates. It shows nothing while that
        // background is null.
        GUI.Box(new Rect(Screen.width/8.5f+(Screen.width/3.5f),Screen.height/8f + (Screen.height/5), (Screen.height/12), (Screen.height/12)), string.Empty, gameOverSkin.GetStyle("PointEffect"));

        GUI.Box(new Rect(Screen.width/8.5f, Screen.height/8f + Screen.height/4, Screen.width/4, (Screen.height/8)), "DISTANCE TO NEXT ", gameOverSkin.GetStyle("ScoreLabel"));

        GUI.Box(new Rect(Screen.width/8.5f+Screen.width/3.8f, Screen.height/8f + Screen.height/4, Screen.width/4, (Screen.height/8)), string.Empty+_tickingDistance);

        // The bridge starts to the right of the current-world image. The piece width is the gap up
        // to the destination image at width/2.2, divided by 19.9, so about 20 pieces fill that
        // gap.
        float startx = Screen.width/8.5f+(Screen.height/6.0f);
        float _bridgeWidth = ((Screen.width/2.2f)-(Screen.width/8.5f+(Screen.height/6)))/(9.95f)/2f;

        // With a totalDist of 0, neither the bridge nor the destination image is drawn.
        if (BlockManager.Instance.totalDist > 0) {
            for (int i = 0; i < numBridgePieces; i++) {
                GUI.Box(new Rect(startx, Screen.height/2+Screen.height/11, _bridgeWidth, _bridgeWidth), string.Empty, gameOverSkin.GetStyle("BridgePiece"));	
                startx+=_bridgeWidth;
            }
        }

        // Shows the stage image that TickDistance assigned to ThisWorld.
        GUI.Box(new Rect(Screen.width/8.5f, Screen.height/1.9f, Screen.height/6, Screen.height/6), string.Empty, gameOverSkin.GetStyle("ThisWorld"));

        if (BlockManager.Instance.totalDist > 0) {
            GUI.Box(new Rect(Screen.width/2.2f, Screen.height/1.9f, Screen.height/6, Screen.height/6), string.Empty, gameOverSkin.GetStyle("DestinationWorld"));
        }
        string _highScore = "HIGHSCORE";

        if (newHighScore)
        {

            GUI.Box(new Rect(Screen.width/11f, Screen.height/4.5f+(Screen.height/2.17f), Screen.width/1.9f, Screen.height/5.5f), string.Empty, gameOverSkin.GetStyle("NewHighScoreOverlay"));
       
            // These styles are shared and changed in place, so the white set below must be restored
            // in the same pass, or every later label would stay black.
            gameOverSkin.GetStyle("Box").normal.textColor = Color.black;
            gameOverSkin.GetStyle("ScoreLabel").normal.textColor = Color.black;
            _highScore = "NEW HIGHSCORE";
        }

        GUI.Box(new Rect(Screen.width/8.5f, Screen.height/4.5f+Screen.height/2, Screen.width/4, (Screen.height/8)), _highScore, gameOverSkin.GetStyle("ScoreLabel"));

        string offOrScore = string.Empty+BlockManager.Instance.highScore;
        // On this panel only -2 is shown as OFF; every other value prints as a number.
        if (BlockManager.Instance.highScore == -2)
        {
            offOrScore = "OFF";
        }

        GUI.Box(new Rect(Screen.width/8.5f+Screen.width/3.8f, Screen.height/4.5f+Screen.height/2, Screen.width/4, (Screen.height/8)), offOrScore);

        gameOverSkin.GetStyle("Box").normal.textColor = Color.white;
        gameOverSkin.GetStyle("ScoreLabel").normal.textColor = Color.white;

        GUI.Box(new Rect(Screen.width/8.5f, Screen.height/4.5f+Screen.height/2+Screen.height/8, Screen.width/4, (Screen.height/8)), "TOTAL", gameOverSkin.GetStyle("ScoreLabel"));

        GUI.Box(new Rect(Screen.width/8.5f+Screen.width/3.8f, Screen.height/4.5f+Screen.height/2+Screen.height/8, Screen.width/4, (Screen.height/8)), string.Empty+BlockManager.Instance.coins);

        GUI.Box(new Rect(Screen.width/8.5f+Screen.width/9f, Screen.height/4.5f+Screen.height/2+Screen.height/8+Screen.height/32, Screen.height/18, Screen.height/18), string.Empty, mainHUDSkin.GetStyle("CoinIcon"));

        float _buttonY = (Screen.height - 3*(Screen.width/6))/4;

        //online rankings
        if (BlockManager.Instance.okConnected)
        {
        // When connected, the ranking button opens the Google Play leaderboard using
        // BlockManager's ID.
        if (GUI.Button(new Rect(Screen.width - ((Screen.width/13)+(Screen.width/3.2f)), (Screen.height/2) - ((Screen.width/6)+(Screen.width/12)+_buttonY), Screen.width/3, Screen.width/6), string.Empty, gameOverSkin.GetStyle("RankingButton"))) {
            SA_Singleton<GooglePlayManager>.instance.showLeaderBoardById(BlockManager.Instance.googleLeaderboardID);
            Clicker.Instance.Click();
        }
        }

        else
        {

            // Without a connection, the same spot shows OFFLINE, which switches the panel to the
            // login prompt.
            if (GUI.Button(new Rect(Screen.width - ((Screen.width/13)+(Screen.width/3.2f)), (Screen.height/2) - ((Screen.width/6)+(Screen.width/12)+_buttonY), Screen.width/3, Screen.width/6), "OFFLINE", gameOverSkin.GetStyle("RankingOffline")))
            {
                _offlineRankingPressed = true;
            }

        }

        //retry button
        if (GUI.Button(new Rect(Screen.width - ((Screen.width/13)+(Screen.width/3.2f)), (Screen.height/2) - Screen.width/12, Screen.width/3, Screen.width/6), string.Empty, gameOverSkin.GetStyle("ReplayButton"))) {
            // Reloads the same level, as the pause menu's retry and the Return key do.
            Application.LoadLevel(Application.loadedLevel);
            Clicker.Instance.Click();
        }

        //stage select button
        if (GUI.Button(new Rect(Screen.width - ((Screen.width/13)+(Screen.width/3.2f)), (Screen.height/2) + ((Screen.width/12+_buttonY)), Screen.width/3, Screen.width/6), string.Empty, gameOverSkin.GetStyle("StageButton"))) {
            Clicker.Instance.Click();         
            Application.LoadLevel("StageSelect");
        }

        if (GUI.Button(new Rect(0f, Screen.height/1.4f-Screen.height/6, Screen.height/8, Screen.height/6), string.Empty, gameOverSkin.GetStyle("Facebook"))) {
            // The post text includes the score and the loaded scene's name; the Twitter version
            // adds a hashtag.
            string _postString = "I just scored "+BlockManager.Instance._score+" on "+Application.loadedLevelName+" in Hazumino!";
            SocialManager.PostScoreToFacebook(_postString);
            Clicker.Instance.Click();
        }

        if (GUI.Button(new Rect(0f, (Screen.height/1.4f)+_buttonY, Screen.height/8, Screen.height/6), string.Empty, gameOverSkin.GetStyle("Twitter"))) {
            string _postString = "I just scored "+BlockManager.Instance._score+" on "+Application.loadedLevelName+" in #Hazumino!";
            SocialManager.PostScoreToTwitter(_postString);
            Clicker.Instance.Click();
        }

        }

    }

    /// <summary>
    /// Passing true switches to StageUnlock, disables the Main Camera and enables the StageUnlock
    /// component on StageUnlockCamera. Passing false returns to GameOver and calls KillMe on that
    /// component.
    /// </summary>
    public void ShowNewWorldScreen(bool on) {
        if (on) {
            guiState = GUIState.StageUnlock;
            GameObject.Find("Main Camera").GetComponent<Camera>().enabled = false;
            GameObject.Find("StageUnlockCamera").GetComponent<StageUnlock>().enabled = true;
        } else {
            guiState = GUIState.GameOver;
            GameObject.Find("StageUnlockCamera").GetComponent<StageUnlock>().KillMe();
        }
    }

    public static GUIManager Instance {get{return _instance;}}

    /// <summary>
    /// Clears the static reference when the application quits.
    /// </summary>
    public void OnApplicationQuit() {
        _instance = null;
    }
}
