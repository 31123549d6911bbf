/*
 * Runs the screen shown when a world is unlocked. On Start it turns on its camera, particles and
 * the rotating world, sizes fonts from the screen and slides every label and button in from
 * off-screen with staggered delays. It also plays a sound, grants coins and reports the
 * secret-world achievement. OnGUI draws the labels and handles the share, go and close buttons.
 * The world object's name serves as both the displayed title and the scene to load.
 */
using UnityEngine;

public class StageUnlock : MonoBehaviour {
	public RotatingWorld zaWorldo;
	public GUISkin unlockSkin;
	
	/// <summary>
	/// Each rect starts off-screen, on the left at negative x or on the right at Screen.width, and
	/// Start tweens it into place. The integer divisions round down to whole pixels.
	/// </summary>
	private LTRect _titleRect = new LTRect(-Screen.width, Screen.height/18, Screen.width, Screen.height/10);
	private LTRect _subtitleRect = new LTRect(Screen.width, Screen.height/20 + Screen.height/13, Screen.width/2, Screen.width/10);
	private LTRect _worldNameRect = new LTRect(-Screen.width/1.5f, Screen.height - Screen.height/4, Screen.width/1.5f, Screen.height/10);
	private LTRect _shareRect = new LTRect(-Screen.width/8, Screen.height - Screen.height/8, Screen.width/8, Screen.height/10);
	private LTRect _coinsRect = new LTRect(-Screen.width/3*0.75f, (Screen.height/2) - Screen.width/12 * 0.5f, Screen.width/15f, Screen.width/15f);
	private LTRect _goRect = new LTRect(Screen.width, Screen.height/2 - Screen.width/12 * 0.75f, Screen.width/3 * 0.75f, Screen.width/6 * 0.75f);
	
	private LTRect _FBRect;
	private LTRect _twitterRect;
	
	public int coinGainAmount = 10;
	
	void Start(){
		GetComponent<Camera>().enabled = true;
		GetComponentInChildren<ParticleSystem>().Play();
		zaWorldo.enabled = true;
		unlockSkin.GetStyle("Box").fontSize = Screen.height/10;
		unlockSkin.GetStyle("Subtitle").fontSize = Screen.height/20;
		unlockSkin.GetStyle("ComingSoon").fontSize = Screen.height/40;
		// The two share buttons are each size wide, with a gap of size centred on the screen. At a
		// height of 1080, size is 216, so Facebook spans from centre - 324 to centre - 108 and
		// Twitter from centre + 108 to centre + 324. Both start just below the bottom edge.
		float size = Screen.height/5;
		_FBRect = new LTRect(Screen.width/2 - 1.5f*size, Screen.height, size, 0.47916666f*size);
		_twitterRect = new LTRect(Screen.width/2 + 0.5f*size, Screen.height, size, 0.47916666f*size);
		unlockSkin.GetStyle("CoinsUnlock").fontSize = (int)(Screen.width/20f);
		unlockSkin.GetStyle("CoinsUnlock").contentOffset = new Vector2(Screen.width/12f, Screen.width/50f);
		
		// Delays stagger the entrance: the title moves at once, the subtitle after 0.25 s, the
		// world name and coins after 0.5 s, and the share, social and go buttons after 1 s.
		LeanTween.move(_titleRect, new Vector2(0, Screen.height/18), 0.5f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_subtitleRect, new Vector2(Screen.width/2 - Screen.width/4, Screen.height/20 + Screen.height/13), 0.5f).setDelay(0.25f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_shareRect, new Vector2(Screen.width/10, Screen.height - Screen.height/8), 0.5f).setDelay(1).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_FBRect, new Vector2(Screen.width/2 - 1.5f*size, Screen.height - Screen.height/8), 0.5f).setDelay(1).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_twitterRect, new Vector2(Screen.width/2 + 0.5f*size, Screen.height - Screen.height/8), 0.5f).setDelay(1).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_worldNameRect, new Vector2(Screen.width/2 - Screen.width/3, Screen.height - Screen.height/4), 0.5f).setDelay(0.5f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_coinsRect, new Vector2(Screen.width/13, Screen.height/2 - Screen.width/12 * 0.5f), 0.5f).setDelay(0.5f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.move(_goRect, new Vector2(Screen.width - (Screen.width/13 + Screen.width/3.2f)*0.75f, Screen.height/2 - Screen.width/12 * 0.75f), 0.5f).setDelay(1).setEase(LeanTweenType.easeOutQuad);

		audio.Play();
		
		// Coins are added every time this component starts, so each unlock screen shown grants
		// coinGainAmount once.
		PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + coinGainAmount);
		
		if(zaWorldo.gameObject.name.ToUpper() == "SECRET WORLD"){
			SocialManager.ReportAchievement("achievement_secretworld");
		}
	}
	
	/// <summary>
	/// Hides the world's renderer and removes only this component; the GameObject and its camera
	/// stay.
	/// </summary>
	public void KillMe(){
		zaWorldo.renderer.enabled = false;
		Destroy(this);
	}
	
	void OnGUI(){
		GUI.skin = unlockSkin;
		GUI.Box(_titleRect.rect, "CONGRATULATIONS!");
		GUI.Box(_subtitleRect.rect, "NEW WORLD UNLOCKED", unlockSkin.GetStyle("Subtitle"));
		GUI.Box(_worldNameRect.rect, zaWorldo.gameObject.name.ToUpper());
		GUI.Box(_shareRect.rect, "SHARE", unlockSkin.GetStyle("Subtitle"));
		GUI.Box(_coinsRect.rect, "+" + coinGainAmount, unlockSkin.GetStyle("CoinsUnlock"));
		if(GUI.Button(_FBRect.rect, string.Empty, unlockSkin.GetStyle("FB"))){
			SocialManager.PostScoreToFacebook("I just unlocked " + zaWorldo.gameObject.name + " in Hazumino!");
			Clicker.Instance.Click();
		}
		if(GUI.Button(_twitterRect.rect, string.Empty, unlockSkin.GetStyle("Twitter"))){
			SocialManager.PostScoreToTwitter("I just unlocked " + zaWorldo.gameObject.name + " in #Hazumino!");
			Clicker.Instance.Click();
		}
		if(GUI.Button(_goRect.rect, string.Empty, unlockSkin.GetStyle("Go"))){
			// The world object's name must match a scene name for this load to succeed.
			Application.LoadLevel(zaWorldo.gameObject.name);
			AudioManager.Instance.KillMe();
			Clicker.Instance.Click();
		}
		if(GUI.Button(new Rect(Screen.width - Screen.height/10, 0, Screen.height/10, Screen.height/10), string.Empty, unlockSkin.GetStyle("Close"))){
			GUIManager.Instance.ShowNewWorldScreen(false);
			Clicker.Instance.CancelClick();
		}
	}
}
