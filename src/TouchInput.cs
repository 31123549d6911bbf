/*
 * Reads screen touches and turns them into moves of the active block and jumps of the player
 * character, while drawing and fading on-screen buttons. Awake sizes the button rectangles from
 * screen height, loads saved display settings and starts a fade-in. Update handles the block
 * buttons by touch phase, FixedUpdate checks the jump area, and the Push methods flash the pressed
 * button's alpha. All input handling stops while adjustTouchGUI is set or GUIManager is paused or
 * in game over. The static Instance points to the last awakened object and is cleared on quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TouchInput : MonoBehaviour
{
	/// <summary>
	/// Shared by all touches: starting at -0.3, a held Up or Down first repeats after 0.4 s, then
	/// every 0.1 s.
	/// </summary>
	private float _moveCooldown = -0.3f;
	
	private static TouchInput _instance;
	public static TouchInput Instance { get {return _instance; } }
	private PlayerCharacter _pc;
	
	public bool adjustTouchGUI;
	
	
	public GUISkin touchSkin;
	
	public bool paused;
	public bool died;
	
	private LTRect _jumpRegion;
	private LTRect _blockSlamRegion;
	private LTRect _blockUpRegion;
	private LTRect _blockRotateRegion;
	private LTRect _blockDownRegion;
	
	private float _buttonHeight;
	private float _buttonWidth;

	public bool touchGUIOn = true;
	public bool alwaysShowButtons = true;
	private bool _fineAdjustment;

	void Awake () 
	{
		_instance = this;
		
		// Needs an object named PlayerCharacter in the scene; if Find returns null, the
		// GetComponent call throws.
		_pc = GameObject.Find("PlayerCharacter").GetComponent<PlayerCharacter>();
		
		// Box font scales with screen width, e.g. 1920 px wide gives 48.
		touchSkin.GetStyle ("Box").fontSize = Screen.width/40;
		
		//if these values have already been changed from PlayerPrefs, then there is no need to do any math...
		if (!PlayerPrefs.HasKey ("ButtonHeight")) {
			_buttonHeight = Mathf.Min(Screen.height/3f, 213.33333f);
		}
		else {
			_buttonHeight = PlayerPrefs.GetFloat ("ButtonHeight");
		}
		// Buttons are square, a third of the screen height capped at 213.33 px: a screen 1080 high
		// gives 213.33, one 480 high gives 160.
		_buttonHeight = Mathf.Min(Screen.height/3f, 213.33333f);
		_buttonWidth = _buttonHeight;
		
		// Must run before FadeAllButtons, since the tweens target the LTRect objects created here.
		SetTouchGUI();
		
		// On unless ToggleTouchGUI stored it off.
		touchGUIOn = PlayerPrefs.GetInt("TouchGUIOn", 1) == 1;
		// A missing key reads as 0, so buttons hide after the fade-in unless the stored value is
		// 1.
		if(PlayerPrefs.GetInt("TouchGUIAlwaysShowButtons") == 1)
			alwaysShowButtons = true;
		else
			alwaysShowButtons = false;
		
		StartCoroutine(FadeAllButtons());
	}
	
	
	/// <summary>
	/// Snaps all five regions to transparent, waits 0.8 s, then fades them in over 1 s to 0.6 when
	/// always shown or 1.0 otherwise; in the second case they fade back to 0 over 1 s starting 3 s
	/// later, i.e. 2 s after the fade-in ends.
	/// </summary>
	IEnumerator FadeAllButtons() 
	{
		float initialAlpha = 0.0f;
		LeanTween.alpha(_blockUpRegion, initialAlpha, 0.01f);
		LeanTween.alpha(_blockDownRegion, initialAlpha, 0.01f);
		LeanTween.alpha(_blockSlamRegion, initialAlpha, 0.01f);
		LeanTween.alpha(_blockRotateRegion, initialAlpha, 0.01f);
		LeanTween.alpha(_jumpRegion, initialAlpha, 0.01f);
		
		yield return new WaitForSeconds(0.8f);
		
		if(alwaysShowButtons)
			initialAlpha = 0.6f;
		else
			initialAlpha = 1.0f;
		
		LeanTween.alpha(_blockUpRegion, initialAlpha, 1.0f);
		LeanTween.alpha(_blockDownRegion, initialAlpha, 1.0f);
		LeanTween.alpha(_blockSlamRegion, initialAlpha, 1.0f);
		LeanTween.alpha(_blockRotateRegion, initialAlpha, 1.0f);
		LeanTween.alpha(_jumpRegion, initialAlpha, 1.0f);
		
		if(alwaysShowButtons) {
			yield return null;
		}
		else {
			yield return new WaitForSeconds(3.0f);
			initialAlpha = 0.0f;
			LeanTween.alpha(_blockUpRegion, initialAlpha, 1.0f);
			LeanTween.alpha(_blockDownRegion, initialAlpha, 1.0f);
			LeanTween.alpha(_blockSlamRegion, initialAlpha, 1.0f);
			LeanTween.alpha(_blockRotateRegion, initialAlpha, 1.0f);
			LeanTween.alpha(_jumpRegion, initialAlpha, 1.0f);
		}
	}
	
	/// <summary>
	/// Sets the touch GUI    
	/// </summary>
	private void SetTouchGUI()
	{			
		
		// The right column holds Up, Rotate and Down from top to bottom, stacked from the screen
		// bottom. On 1920x1080 with 213.33 px buttons, Up starts at (1706.67, 440), Rotate at y
		// 653.33, Down at y 866.67.
		_blockUpRegion = new LTRect((Screen.width - _buttonWidth), (Screen.height - _buttonHeight * 3.0f), _buttonWidth, _buttonHeight);
		// Slam sits left of the column, 1.5 buttons wide and three tall; in that example it spans
		// x 1386.67 to 1706.67, ending where the column starts.
		_blockSlamRegion = new LTRect((Screen.width - 2.5f*_buttonWidth), (Screen.height - _buttonHeight*3.0f), _buttonWidth*1.5f, _buttonHeight*3.0f);
		_blockRotateRegion = new LTRect((Screen.width - _buttonWidth), (Screen.height - _buttonHeight * 2.0f), _buttonWidth, _buttonHeight);
		_blockDownRegion = new LTRect((Screen.width - _buttonWidth), (Screen.height - _buttonHeight), _buttonWidth, _buttonHeight);
		
		
		// Jump takes the full height from the left edge, as wide as the smaller of the space left
		// of Slam and half the screen: for 1920 wide, min(1386.67, 960) = 960.
		_jumpRegion = new LTRect(0, 0, Mathf.Min(Screen.width - _buttonWidth*2.5f, Screen.width/2f), Screen.height);
		
	}
	
	/// <summary>
	/// Stores the new state so the next Awake restores it.
	/// </summary>
	public void ToggleTouchGUI()
	{
		if(touchGUIOn == true)
		{
			touchGUIOn = false;
			PlayerPrefs.SetInt("TouchGUIOn", 0);
		}	
		else
		{
			touchGUIOn = true;
			PlayerPrefs.SetInt("TouchGUIOn", 1);
		}
			
	}

	/// <summary>
	/// Slam and Rotate fire once per touch-down; Up and Down fire on touch-down and also repeat
	/// while a touch is held still.
	/// </summary>
	private void Update () 
	{
		if(adjustTouchGUI || GUIManager.Instance.guiState == GUIManager.GUIState.Paused || GUIManager.Instance.guiState == GUIManager.GUIState.GameOver )
		{
			return;
		}
		
		UnityEngine.Touch[] curTouches = UnityEngine.Input.touches;

		Touch t;
		Vector2 pos;
		Block activeBlock;
		for(int i = 0; i < curTouches.Length; i++) {
			t = curTouches[i];
			// Touch positions start at bottom-left while GUI rects start at top-left, so y is
			// flipped before Contains; a touch at y 100 on a 1080 screen tests y 980, inside Down.
			pos = new Vector2(t.position.x, Screen.height - t.position.y);
			
			if(t.phase == TouchPhase.Began) {
				if(BlockManager.Instance.activeBlock != null) {
					activeBlock = BlockManager.Instance.activeBlock.GetComponent<Block>();
					// Each region is tested on its own, so a point inside two rects would trigger
					// both.
					if(_blockSlamRegion.rect.Contains(pos)) {
						activeBlock.SlamBlock();
						PushSlamButton();
					}
					
					if(_blockRotateRegion.rect.Contains(pos)) {
						activeBlock.RotateBlock();
						PushRotateButton();
					}
					
					if(_blockUpRegion.rect.Contains(pos)) {
						activeBlock.MoveBlockUp();
						PushUpButton();
					}
					
					if(_blockDownRegion.rect.Contains(pos)) {
						activeBlock.MoveBlockDown();
						PushDownButton();
					}
				}
			}
			else if(t.phase == TouchPhase.Stationary) { 	// Stationary touch
				// Only stationary frames add time, so a moving touch does not advance the
				// cooldown, and several still touches each add deltaTime in one frame.
				_moveCooldown += Time.deltaTime;
				if(_moveCooldown >= 0.1f) {
					_moveCooldown = 0.0f;
					if(BlockManager.Instance.activeBlock != null) {
						if(_blockUpRegion.rect.Contains(pos)) {
							BlockManager.Instance.activeBlock.GetComponent<Block>().MoveBlockUp();
						}
						
						if(_blockDownRegion.rect.Contains(pos)) {
							BlockManager.Instance.activeBlock.GetComponent<Block>().MoveBlockDown();
						}
					}
				}
			}
			else if(t.phase == TouchPhase.Ended) {
				// Releasing over Up or Down re-arms the 0.4 s delay before the next held repeat.
				if(_blockUpRegion.rect.Contains(pos) || _blockDownRegion.rect.Contains(pos))
					_moveCooldown = -0.3f;
			}
		}
	}
	
	
	/// <summary>
	/// Polled every physics step for every touch in the jump region, whatever its phase, so a held
	/// touch calls Jump repeatedly.
	/// </summary>
	private void FixedUpdate() 
	{		
		if(adjustTouchGUI || GUIManager.Instance.guiState == GUIManager.GUIState.Paused || GUIManager.Instance.guiState == GUIManager.GUIState.GameOver )
		{
			return;
		}

		Touch t;
		Vector2 pos;
		UnityEngine.Touch[] curTouches = UnityEngine.Input.touches;
		for(int i = 0; i < curTouches.Length; i++) {
			t = curTouches[i];
			pos = new Vector2(t.position.x, Screen.height - t.position.y);
			if(_jumpRegion.rect.Contains(pos)) {
				_pc.Jump();
			}
		}
	}
	
	#region Control Button Pushing methods
	
	/// <summary>
	/// Pushes the up button.
	/// </summary>
	public void PushUpButton()
	{			
		// A pending fade-out is cancelled so it cannot pull alpha down during the new flash; the
		// null check covers the first press, before any fade-out exists.
		if(LeanTween.isTweening(_blockUpRegion) && _blockUpFadeOut != null)
			LeanTween.cancel(_blockUpRegion, _blockUpFadeOut.id);
		
		// Flashes to 0.75 almost at once, then after 0.3 s fades over 0.5 s back to the resting
		// 0.6; when buttons hide, flashes to 0.2 and returns to 0.
		if(alwaysShowButtons)
		{
			LeanTween.alpha(_blockUpRegion, 0.75f, 0.01f).setEase(LeanTweenType.easeInQuad);
			_blockUpFadeOut = LeanTween.alpha(_blockUpRegion, 0.6f, 0.5f).setDelay(0.3f).setEase(LeanTweenType.easeOutQuad);
		}
		else
		{
			LeanTween.alpha(_blockUpRegion, 0.2f, 0.01f).setEase(LeanTweenType.easeInQuad);
			_blockUpFadeOut = LeanTween.alpha(_blockUpRegion, 0f, 0.5f).setDelay(0.3f).setEase(LeanTweenType.easeOutQuad);
		}
	}
	
	/// <summary>
	/// Pushes the down button.
	/// </summary>
	public void PushDownButton()
	{	
		
		// Same cancel-and-flash steps as PushUpButton, on the Down region.
		if(LeanTween.isTweening(_blockDownRegion) && _blockDownFadeOut != null)
			LeanTween.cancel(_blockDownRegion, _blockDownFadeOut.id);
		
		if(alwaysShowButtons)
		{
			LeanTween.alpha(_blockDownRegion, 0.75f, 0.01f).setEase(LeanTweenType.easeInQuad);
			_blockDownFadeOut = LeanTween.alpha(_blockDownRegion, 0.6f, 0.5f).setDelay(0.3f).setEase(LeanTweenType.easeOutQuad);
		}
		else
		{
			LeanTween.alpha(_blockDownRegion, 0.2f, 0.01f).setEase(LeanTweenType.easeInQuad);
			_blockDownFadeOut = LeanTween.alpha(_blockDownRegion, 0f, 0.5f).setDelay(0.3f).setEase(LeanTweenType.easeOutQuad);
		}
	}
	
	/// <summary>
	/// Pushes the slam button.
	/// </summary>
	public void PushSlamButton()
	{	
		
		if(LeanTween.isTweening(_blockSlamRegion) && _blockSlamFadeOut != null)
			LeanTween.cancel(_blockSlamRegion, _blockSlamFadeOut.id);
		
		if(alwaysShowButtons)
		{
			LeanTween.alpha(_blockSlamRegion, 0.75f, 0.01f).setEase(LeanTweenType.easeInQuad);
			_blockSlamFadeOut = LeanTween.alpha(_blockSlamRegion, 0.6f, 0.5f).setDelay(0.3f).setEase(LeanTweenType.easeOutQuad);
		}
		else
		{
			LeanTween.alpha(_blockSlamRegion, 0.2f, 0.01f).setEase(LeanTweenType.easeInQuad);
			_blockSlamFadeOut = LeanTween.alpha(_blockSlamRegion, 0f, 0.5f).setDelay(0.3f).setEase(LeanTweenType.easeOutQuad);
		}
	}
	
	/// <summary>
	/// Pushes the rotate button.
	/// </summary>
	public void PushRotateButton()
	{
		if(LeanTween.isTweening(_blockRotateRegion) && _blockRotateFadeOut != null)
			LeanTween.cancel(_blockRotateRegion, _blockRotateFadeOut.id);
		
		if(alwaysShowButtons)
		{
			LeanTween.alpha(_blockRotateRegion, 0.75f, 0.01f).setEase(LeanTweenType.easeInQuad);
			_blockRotateFadeOut = LeanTween.alpha(_blockRotateRegion, 0.6f, 0.5f).setDelay(0.3f).setEase(LeanTweenType.easeOutQuad);
		}
			
		else
		{
			LeanTween.alpha(_blockRotateRegion, 0.2f, 0.01f).setEase(LeanTweenType.easeInQuad);
			_blockRotateFadeOut = LeanTween.alpha(_blockRotateRegion, 0f, 0.5f).setDelay(0.3f).setEase(LeanTweenType.easeOutQuad);
		}
	}

	#endregion

	/// <summary>
	/// Each holds the latest fade-out tween of its button so the next press can cancel it by id.
	/// </summary>
	private LTDescr _blockUpFadeOut;
	private LTDescr _blockDownFadeOut;
	private LTDescr _blockSlamFadeOut;
	private LTDescr _blockRotateFadeOut;
	
	void OnGUI () {
			GUI.skin = touchSkin;
		
			// The skin is set first; while paused or switched off no boxes are drawn, though
			// Update does not check these two flags.
			if(paused || !touchGUIOn)
				return;
	
								
				// Only the four block buttons get a box; the jump region is never drawn.
				GUI.Box(_blockSlamRegion.rect, string.Empty, touchSkin.GetStyle ("Slam"));
				GUI.color = Color.white;
				GUI.Box(_blockUpRegion.rect, string.Empty, touchSkin.GetStyle ("Up"));
				GUI.color = Color.white;
				GUI.Box(_blockDownRegion.rect, string.Empty, touchSkin.GetStyle ("Down"));
				GUI.color = Color.white;
				GUI.Box(_blockRotateRegion.rect, string.Empty, touchSkin.GetStyle ("Rotate"));
				GUI.color = Color.white;
			

	}

	public void OnApplicationQuit ()
	{
		// Clears the static reference so Instance returns null once the application quits.
		_instance = null;
	}
}
