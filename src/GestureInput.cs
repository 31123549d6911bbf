/*
 * Turns touches into game actions: any touch in the bottom-left quarter asks the player to jump,
 * while the first touch in the right half moves, slams or rotates the active block. FixedUpdate
 * handles jumping and the Moved and Stationary phases, and LateUpdate handles Began and Ended. The
 * two share the start positions, swipe timing and the _hasMoved flag. Both do nothing while paused
 * or died is set, which PlayerCharacter.Die does through the static Instance, or while the GUI is
 * paused or over.
 */
using UnityEngine;

/// <summary>
/// New touch input.
/// </summary>

public class GestureInput : MonoBehaviour {

	private static GestureInput _instance;
	
	private PlayerCharacter _pc;
	
	//Touch input region
	private LTRect _jumpRegion;

	//rect for a block to be moved
	private Rect _blockControlZone;

	private Vector2 fingerStartPos = Vector2.zero;
	private float fingerStartTime;

	/// <summary>
	/// A slam needs more than 13 pixels of travel within 0.1 s of the last time the swipe origin
	/// was reset.
	/// </summary>
	private float minSwipeDist = 13.0f;
	private float maxSwipeTime = 0.1f;

	private bool isSwipe;
	
	public bool paused;
	public bool died;

	private bool _pushedUp;
	private bool _pushedDown;

	//for checking if block blocks have been moved
	private Vector2 _startPos;
	private bool _startMove;
	private bool _hasMoved;
	private float _startMoveDist;
	private float _moveDist;
	private float _moveCooldown = 0.1f;
	
	void Awake() {
		_instance = this;
		_pc = GameObject.Find("PlayerCharacter").GetComponent<PlayerCharacter>();

		// Right half of the screen in screen coordinates, which have a bottom-left origin and are
		// tested against raw touch positions.
		_blockControlZone = new Rect(Screen.width / 2, 0, Screen.width / 2, Screen.height);
		// One vertical block step is screen height / 18, capped at 45 px. For a 720 px tall 16:9
		// screen this gives 40 and 10; at 4:3 it gives 30 and 5.
		_moveDist = Mathf.Min(45, Screen.height / 18f);
		_startMoveDist = _moveDist / 3;

		float aspectRatio = (float)Screen.width / Screen.height;
		if (aspectRatio < 1.35f) {
			_moveDist *= 0.75f;
			_startMoveDist *= 0.5f;
		}
		_startMoveDist *= 0.75f;

		SetTouchGUI();
	}
	
	void Start() {
		
	}
	
	void SetTouchGUI() {
		// LTRect uses GUI coordinates with a top-left origin, so this covers the bottom-left
		// quarter; FixedUpdate flips touch y to match.
		_jumpRegion = new LTRect(0, Screen.height / 2, Screen.width / 2, Screen.height / 2);
	}

	void FixedUpdate () {
		if (died || paused || GUIManager.Instance.guiState == GUIManager.GUIState.Paused || GUIManager.Instance.guiState == GUIManager.GUIState.GameOver) {
			return;
		} else {

			foreach (Touch t in Input.touches) {
				// Every touch is tested, not only the first, so one finger can hold a jump while
				// another controls the block.
				Vector2 touchPos = new Vector2(t.position.x, Screen.height - t.position.y);
				if (_jumpRegion.rect.Contains(touchPos)) {
					_pc.Jump();
				}
			}

			if (Input.touchCount == 0) {
				return;
			}

			var touch = Input.GetTouch(0);

			if (_blockControlZone.Contains(touch.position) && BlockManager.Instance.activeBlock != null) {
				switch (touch.phase) {
				case TouchPhase.Moved:
					// get the direction and magnitude of the swipe
					float dy = touch.position.y - _startPos.y;
					float dx = touch.position.x - _startPos.x;
					// A rightward drag past one step re-anchors the drag origin without moving the
					// block.
					if (dx > _moveDist) {
						_startPos = touch.position;
						return;
					}
					// Re-anchoring after each move makes a long vertical drag move the block once
					// per _moveDist pixels.
					if (Mathf.Abs(dy) > _moveDist) {
						if (dy > 0) {
							BlockManager.Instance.activeBlock.GetComponent<Block>().MoveBlockUp();
						} else if (dy < 0) {
							BlockManager.Instance.activeBlock.GetComponent<Block>().MoveBlockDown();
						}
						_hasMoved = true;
						_startPos = touch.position;
					}

					float deltaTime = Time.time - fingerStartTime;
					float deltaPos = (touch.position - fingerStartPos).magnitude;

					// A slam needs the touch to have been a swipe since Began, enough speed and
					// distance, and a mostly horizontal, leftward direction. A slow move restarts
					// the timing window from this frame.
					if (isSwipe && deltaTime < maxSwipeTime && deltaPos > minSwipeDist) {
						Vector2 swipeDir = touch.position - fingerStartPos;
						if (Mathf.Abs(swipeDir.x) > Mathf.Abs(swipeDir.y)) {
							if (swipeDir.x < 0) {
								// slam
								BlockManager.Instance.activeBlock.GetComponent<Block>().SlamBlock();
								_hasMoved = true;
								fingerStartPos = touch.position;
								// Clearing isSwipe allows one slam per touch, because only Began
								// sets it again.
								isSwipe = false;
							}
						}
					} else {
						fingerStartTime = Time.time;
						fingerStartPos = touch.position;
					}
					break;
				case TouchPhase.Stationary:
					// Holding still ends swipe eligibility and clears _hasMoved, so lifting the
					// finger afterwards rotates the block.
					isSwipe = false;
					_hasMoved = false;
					_startPos = touch.position;
					break;
				}
			}
		}
	}

	void LateUpdate() {
		if (died || paused || GUIManager.Instance.guiState == GUIManager.GUIState.Paused || GUIManager.Instance.guiState == GUIManager.GUIState.GameOver) {
			return;
		} else {
			if (Input.touchCount == 0) {
				return;
			}

			var touch = Input.GetTouch(0);
			if (_blockControlZone.Contains(touch.position) && BlockManager.Instance.activeBlock != null) {
				TouchPhase p = touch.phase;
				switch(p) {
				case TouchPhase.Ended:
					// A tap with no move or slam since Began or the last stationary frame rotates
					// the active block.
					if (!_hasMoved) {
						BlockManager.Instance.activeBlock.GetComponent<Block>().RotateBlock();
					}
					isSwipe = false;
					
					_startPos = touch.position;
					_hasMoved = false;
					break;
				// A touch starts here, as it lasts one frame, in which no fixed step may run.
				case TouchPhase.Began:
					_startPos = touch.position;
					_hasMoved = false;
					isSwipe = true;
					fingerStartTime = Time.time;
					fingerStartPos = touch.position;
					break;
				default:
					break;
				}
			}
		}
	}
	
	//GETTERS
	public static GestureInput Instance {
		get
		{
			return _instance;
		}
	}
	
	public void OnApplicationQuit() {
		// Clears the static reference, so Instance returns null after quit.
		_instance = null;
	}
}
