/*
 * Turns touches into tutorial controls. A touch on the left half makes the character jump, and the
 * first touch on the right half steers the active block. FixedUpdate handles jumps and drags: a
 * vertical drag past _moveDist moves the block up or down, and a quick leftward flick slams it.
 * LateUpdate records where a touch began and rotates the block on a tap that ended without moving.
 * _hasMoved is shared between the two methods to tell taps from drags. All input is ignored while
 * died or paused is set, or while the GUI is paused or showing game over.
 */
using UnityEngine;

public class TutorialGestureInput : MonoBehaviour {
    private static TutorialGestureInput _instance;
    private TutorialPlayerCharacter _pc;

    public bool paused;
    public bool died;

    private LTRect _jumpRegion;
    private LTRect _blockControlZone;

    private Vector2 fingerStartPos = Vector2.zero;
    private float fingerStartTime = 0.0f;

    private bool isSwipe;

    private float minSwipeDist = 13f;
    private float maxSwipeTime = 0.1f;
    private bool _pushedUp;
    private bool _pushedDown;
    private Vector2 _startPos;
    private bool _startMove;
    private bool _hasMoved;
    private float _moveCooldown = 0.1f;

    public bool jumpDisabled;

    private float _startMoveDist;
    private float _moveDist;

    void Awake() {
        _instance = this;
        _pc = GameObject.Find("PlayerCharacter").GetComponent<TutorialPlayerCharacter>();
        // The right half of the screen, full height.
        _blockControlZone = new LTRect(Screen.width / 2, 0, Screen.width / 2, Screen.height);
        // The drag step scales with screen height, capped at 45 pixels. For example, a
        // 720-pixel-high screen gives 40.
        _moveDist = Mathf.Min(45f, Screen.height / 18f);
        _startMoveDist = _moveDist / 3;
        SetTouchGUI();
    }

    // Use this for initialization
    void Start () {
	
	}

    void SetTouchGUI() {
        _jumpRegion = new LTRect(0, 0, Screen.width / 2, Screen.height);
    }

    void FixedUpdate() {
        if (died || paused || GUIManager.Instance.guiState == GUIManager.GUIState.Paused || GUIManager.Instance.guiState == GUIManager.GUIState.GameOver) {
            return;
        }

        // Every touch is tested, and y is flipped into GUI space for the region check. Jump is
        // called on each FixedUpdate while a finger rests on the left half.
        foreach (Touch t in Input.touches) {
            Vector2 touchPos = new Vector2(t.position.x, Screen.height - t.position.y);
            if (!jumpDisabled) {
                if (_jumpRegion.rect.Contains(touchPos)) {
                    _pc.Jump();
                }
            }
        }

        if (Input.touchCount == 0) {
            return;
        }

        Touch touch = Input.GetTouch(0);
        // Uses the raw touch position. Because the zone spans the full height, only x matters, so
        // the y flip is not needed here.
        if (_blockControlZone.rect.Contains(touch.position) && TutorialBlockManager.Instance.activeBlock != null) {

            switch (touch.phase) {

                case TouchPhase.Moved:

                    float swipeDistVertical = touch.position.y - _startPos.y;
                    float swipeDistHorizontal = touch.position.x - _startPos.x;

                    // A rightward drag beyond the step only moves the reference point forward, so
                    // it never counts as a vertical move.
                    if (swipeDistHorizontal > _moveDist) {
                        _startPos = touch.position;
                    }
                    else {
                        // Example: with a 40-pixel step, dragging 50 pixels up calls MoveBlockUp
                        // and resets the start point. Another 40 or more pixels are then needed
                        // for the next step.
                        if (Mathf.Abs(swipeDistVertical) > _moveDist) {
                            if (swipeDistVertical > 0) {
                                TutorialBlockManager.Instance.activeBlock.GetComponent<TutorialBlock>().MoveBlockUp();
                            }
                            else if (swipeDistVertical < 0) {
                                TutorialBlockManager.Instance.activeBlock.GetComponent<TutorialBlock>().MoveBlockDown();
                            }
                            _hasMoved = true;
                            _startPos = touch.position;
                        }


                        float endTime = Time.time - fingerStartTime;
                        float endDist = (touch.position - fingerStartPos).magnitude;

                        // A flick must begin from a fresh touch, last under 0.1 s and travel more
                        // than 13 pixels.
                        if (isSwipe && endTime < maxSwipeTime && endDist > minSwipeDist) {
                            Vector2 swipe = touch.position - fingerStartPos;
                            // Only a mostly horizontal leftward flick slams. Rightward or vertical
                            // flicks do nothing here.
                            if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y)) {
                                // LEFT-RIGHT
                                if (swipe.x < 0) {
                                    TutorialBlockManager.Instance.activeBlock.GetComponent<TutorialBlock>().SlamBlock();
                                    _hasMoved = true;
                                    fingerStartPos = touch.position;
                                    isSwipe = false;
                                }

                                break;
                            }
                        }
                        else {
                            // A slow movement restarts the flick window from the current point, so
                            // a flick can come later within the same drag.
                            fingerStartTime = Time.time;
                            fingerStartPos = touch.position;
                        }
                    }

                    break;

                // A cancelled touch resets the gesture state without rotating the block.
                case TouchPhase.Canceled:
                    isSwipe = false;
                    _hasMoved = false;
                    _startPos = touch.position;
                    break;
            }
        }
    }

    /// <summary>
    /// Touch starts, and taps on touch end, are handled in LateUpdate, so the press and the lift
    /// are still seen when FixedUpdate does not run that frame.
    /// </summary>
    void LateUpdate() {
        if (died || paused || GUIManager.Instance.guiState == GUIManager.GUIState.Paused || GUIManager.Instance.guiState == GUIManager.GUIState.GameOver) {
            return;
        }

        if (Input.touchCount == 0) {
            return;
        }

        Touch touch = Input.GetTouch(0);
        Rect rect = _blockControlZone.rect;
        if (rect.Contains(touch.position) && TutorialBlockManager.Instance.activeBlock != null) {
            switch (touch.phase) {
                case TouchPhase.Ended:
                    // A touch that ends without a drag or slam counts as a tap and rotates the
                    // block.
                    if (!_hasMoved) {
                        TutorialBlockManager.Instance.activeBlock.GetComponent<TutorialBlock>().RotateBlock();
                    }
                    
                    isSwipe = false;
                    _startPos = touch.position;
                    _hasMoved = false;
                    break;

                case TouchPhase.Began:
                    _startPos = touch.position;
                    _hasMoved = false;
                    isSwipe = true;
                    // The flick is timed from the touch's own start.
                    fingerStartTime = Time.time;
                    fingerStartPos = touch.position;
                    break;
            }
        }
    }

    public static TutorialGestureInput Instance {
        get { return _instance; }
    }

    public void OnApplicationQuit() {
        _instance = null;
    }
}
