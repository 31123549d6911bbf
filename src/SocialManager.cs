/*
 * Connects the game to Google Play, Twitter and Facebook from one instance that persists across
 * scenes. Awake subscribes to Twitter and Google Play events, and the static entry points act
 * through _instance, so they rely on it having woken first. Stage highscores are loaded on request
 * into levelHighscores. The score of the player ranked just above is found by polling in Update
 * after a score-list event. Twitter posts wait for authentication and then send the captured
 * screenshot texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SocialManager : MonoBehaviour
{
		#region magic variables for fun
		private const string SampleLeaderboardGameCenterCategory = "level1";
		public static string screenshotFilename = "screenshot.png";
		private static string androidTwitterText = string.Empty;
		private static string TWITTER_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
		private static string TWITTER_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
		private bool submitScoreNatively = true;
		private StageSelectWorld[] _worldsForAndroid;
		private static SocialManager _instance;
		private string _loadedLeaderBoardId = string.Empty;
		private int _myRank;
		private GPLeaderBoard _loadedLeaderBoard;
		private bool _readingBestFriendScore;
		public static Dictionary<string, int> levelHighscores;
		private static bool IsUserInfoLoaded;
		public static bool IsAuthenticated = false;
		private static Texture2D socialScreenshot;
		#endregion

		#region Unity and init
		
		/// <summary>
		/// A duplicate destroys itself before registering listeners, so only the surviving instance
		/// subscribes to events.
		/// </summary>
		void Awake()
		{
		if(_instance != null && _instance != this){
			Destroy(this.gameObject);
			return;
		} else {
			_instance = this;
		}
		DontDestroyOnLoad(gameObject);
		//Twitter Events
		AndroidTwitterManager.instance.addEventListener("twitter_inited", OnInit);
		AndroidTwitterManager.instance.addEventListener("authentication_succeeded", OnAuth);
		AndroidTwitterManager.instance.addEventListener("post_succeeded", OnPost);
		AndroidTwitterManager.instance.addEventListener("post_failed", OnPostFailed);
		AndroidTwitterManager.instance.addEventListener("user_data_loaded", OnUserDataLoaded);
		AndroidTwitterManager.instance.addEventListener("user_data_failed_to_load", OnUserDataLoadFailed);
		AndroidTwitterManager.instance.Init(TWITTER_CONSUMER_KEY, TWITTER_CONSUMER_SECRET);
		//Google Play Events
		GooglePlayManager.instance.addEventListener("score_request_received", OnScoreListLoadedAndroid);
	}
	
	void Start(){
		// The dictionary exists only from Start on; AndroidOnLeaderBoardsLoaded fills it, keyed by
		// Google leaderboard ID.
		levelHighscores = new Dictionary<string, int>();
		Setup();
		FBManager.Instance.CallFBInit();
	}
		
	#endregion
	
	private void Setup(){
			StartupLogin();
	}
		
	public static void LogOut(){
			GooglePlayConnection.instance.disconnect();
	}
	
	#region General/Initialisation methods
	
	public void StartupLogin()
    {
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
			GooglePlayConnection.instance.connect();
		}
    }
	
    /// <summary>
    /// Returns false when the leaderboard UI was opened and true when Google Play is not connected,
    /// so the caller can handle the offline case.
    /// </summary>
    public bool ShowLeaderboards()
    {
		//show GP leaderboards
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			GooglePlayManager.instance.showLeaderBoardsUI();
			return false;
		}
		return true;
    }
     
    private void ShowAchievements() {
    }
    #endregion
   
    #region Score Settings
	
	public void SaveNewScore(int scoreVal, string leaderboardID)
	{
		GooglePlayManager.instance.submitScoreById(leaderboardID, scoreVal);
	}
	
	#endregion
	
	#region Google Play
	
	public static void AndroidInitStageSelectScores(StageSelectWorld[] worlds){
		_instance._worldsForAndroid = worlds;
		// The listener is added on each call and the handler removes it on its first event, so
		// each load request is handled once.
		GooglePlayManager.instance.addEventListener("leaderboards_loeaded", _instance.AndroidOnLeaderBoardsLoaded);
		GooglePlayManager.instance.loadLeaderBoards();
	}
	
	public static void GetMyBestScore(string name, string leaderboardID){
	}
	
	/// <summary>
	/// For each world except the one named Tutorial whose leaderboard is loaded, reads the player's
	/// all-time global score. It caches that score by leaderboard ID and passes it to StageSelect.
	/// </summary>
	void AndroidOnLeaderBoardsLoaded(CEvent e){
		GooglePlayManager.instance.removeEventListener("leaderboards_loeaded", AndroidOnLeaderBoardsLoaded);
		GooglePlayResult result = e.data as GooglePlayResult;
		if(result.isSuccess){
			foreach(StageSelectWorld world in _worldsForAndroid){
				if(world.worldName != "Tutorial"){
					if(GooglePlayManager.instance.GetLeaderBoard(world.googleLeaderboardID) != null){
						GPScore playerScore = GooglePlayManager.instance.GetLeaderBoard(world.googleLeaderboardID).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
						// No score yet, or a negative one from the service, is stored and shown as 0.
						int highscore = playerScore == null ? 0 : playerScore.score;
						if(highscore < 0){
							highscore = 0;
						}
						levelHighscores[world.googleLeaderboardID] = highscore;
						StageSelect.SetLoadedHighscoreForWorld(world.googleLeaderboardID, highscore);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Remembers which leaderboard was asked for, so OnScoreListLoadedAndroid can fetch it when the
	/// score list arrives.
	/// </summary>
	public static void GetFriendBestScore(string stage, string leaderboardID){
		_instance._loadedLeaderBoardId = leaderboardID;
		GooglePlayManager.instance.loadPlayerCenteredScores(leaderboardID, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 3);
	}
	
	void OnScoreListLoadedAndroid(){
		_readingBestFriendScore = true;
		_loadedLeaderBoard = GooglePlayManager.instance.GetLeaderBoard(_loadedLeaderBoardId);
	}
	
	/// <summary>
	/// Polls every frame after a score list arrives until it can report a result. A rank of 1 or
	/// lower means nobody is above, so -13 and a null name are passed. Otherwise the entry at rank
	/// - 1 is read (rank 5 looks up rank 4) and its score and player name are shown. If the
	/// player's score, the entry above or that player's data is still null, the flag stays set and
	/// the next frame tries again.
	/// </summary>
	void Update(){
		if(_readingBestFriendScore){
			if(_loadedLeaderBoard != null){
				GPScore myScore = _loadedLeaderBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
				if(myScore != null){
					_myRank = myScore.rank;
					if(_myRank <= 1){
						BlockManager.Instance.DisplayFriendBestScore(-13, null);
						_readingBestFriendScore = false;
					} else if(_myRank > 1) {
						GPScore otherScore = _loadedLeaderBoard.GetScore(_myRank -1, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
						if(otherScore != null){
							GooglePlayerTemplate player = GooglePlayManager.instance.GetPlayerById(otherScore.playerId);
							if(player != null){
								string aliasOfPlayerAbove = player.name;
								BlockManager.Instance.DisplayFriendBestScore(otherScore.score, aliasOfPlayerAbove);
								_readingBestFriendScore = false;
							}
						}
					}
				}
			}
		}
	}
	
	#endregion
  
	#region Facebook And Twitter Social Sharing
	
    /// <summary>
    /// The feed is posted only if the user is logged in at the second check, right after the login
    /// call; otherwise this call posts nothing.
    /// </summary>
    public static void PostScoreToFacebook(string caption)
    {
		if(!FB.IsLoggedIn){
			FBManager.Instance.CallFBLogin();
		}
		if(FB.IsLoggedIn){
			FBManager.Instance.CallFBFeed(caption);
        }
    }
	
	/// <summary>
	/// When not authenticated, the text is kept in androidTwitterText and OnAuth posts it once
	/// authentication succeeds. When already authenticated, it is posted at once.
	/// </summary>
	public static void PostScoreToTwitter(string text){
		if(!IsAuthenticated) {
			androidTwitterText = text;
			AndroidTwitterManager.instance.AuthenticateUser();
		}
		if(IsAuthenticated) {
			_instance.AndroidScreenshot(text);
		}
	}
	
	#region Twitter Android Stuff
	
	static void OnUserDataLoadFailed() {
		Debug.Log("Opps, user data load failed, something was wrong");
	}
	
	static void OnUserDataLoaded() {
		IsUserInfoLoaded = true;
		AndroidTwitterManager.instance.userInfo.LoadProfileImage();
		AndroidTwitterManager.instance.userInfo.LoadBackgroundImage();
	}
	
	static void OnPost() {
		Debug.Log("Congrats, you just postet something to twitter");
	}

	static void OnPostFailed() {
		Debug.Log("Opps, post failed, something was wrong");
	}
	
	/// <summary>
	/// If the user was already authorised when Twitter initialised, marks the session authenticated
	/// without a new login.
	/// </summary>
	static void OnInit(){
		if(AndroidTwitterManager.instance.IsAuthed){
			OnAuth();
		}
	}
	
	static void OnAuth() {
		IsAuthenticated = true;
		// Only a pending post request leaves text here, so a plain login posts nothing.
		if(androidTwitterText != string.Empty){
			_instance.AndroidScreenshot(androidTwitterText);
		}
	}
	
	void AndroidScreenshot(string text){
		StartCoroutine(PostScreenshot(text));
	}
	
	/// <summary>
	/// Posts the texture from CaptureSocialScreenShot with the text and then destroys it, so each
	/// capture serves one post. After half a second it flags GUIManager and clears the pending
	/// text, so a later authentication does not repost it.
	/// </summary>
	IEnumerator PostScreenshot(string text){
		yield return new WaitForEndOfFrame();
		AndroidTwitterManager.instance.Post(text, socialScreenshot);
		Destroy(socialScreenshot);
		yield return new WaitForSeconds(0.5f);
		GUIManager.Instance.androidTweetSent = true;
		androidTwitterText = string.Empty;
	}
	
	public static void CaptureSocialScreenShot(){
		captureScreenAndroid();
	}
	
	static void captureScreenIOS(){
		print ("Get Screen Shot");
		Application.CaptureScreenshot(screenshotFilename);
	}
	
	/// <summary>
	/// ReadPixels copies the whole screen from the active render target into an RGB texture without
	/// mipmaps. Apply uploads it so it can be posted.
	/// </summary>
	static void captureScreenAndroid(){
		int width = Screen.width;
		int height = Screen.height;
		socialScreenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
		
		socialScreenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		socialScreenshot.Apply();
	}
	#endregion
	#endregion
	
	#region GooglePlayAchievements
	/// <summary>
	/// A PlayerPrefs flag of 1 per achievement name keeps it from being reported twice on this
	/// device. While Google Play is disconnected nothing is sent or stored, so a later call can
	/// still report it.
	/// </summary>
	public static void ReportAchievement(string name)
	{
		if(PlayerPrefs.GetInt(name) != 1 && (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)){
			GooglePlayManager.instance.reportAchievement(name);
			PlayerPrefs.SetInt(name, 1);
		}
	}
	#endregion
	
  public static SocialManager Instance{
		get { return _instance; } 
	}
	
	public void OnApplicationQuit(){
		_instance = null;
	}
	#region DUMMMMMY
	void GetFBInfo(){
		FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", Facebook.HttpMethod.GET, delegate(FBResult result){}, null);
	}
	#endregion
	
	static Facebook.FacebookDelegate cn;
}
