/*
 * Shows guide messages that slide in across the top, type out letter by letter, and leave in queue
 * order, and it fades two highlight zones over the screen. DrawText queues a message and starts
 * the AddText coroutine if nothing is showing. AddText shows the head of the queue, removes it
 * when done, and starts itself again for the next message. A priority message stops the current
 * one and jumps ahead in the queue. When AddText finishes typing the blocks message, it starts
 * block spawning through TutorialBlockManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialGuide : MonoBehaviour {

    public GUIStyle guideStyle;
    private bool _drawText;
    private string _textToDraw;
    private string _text;
    private LTRect _textRect;
    private float _textY;
    private float _textX;
    private LTRect _jumpRegion = new LTRect(0, 0, Screen.width * 0.7f, Screen.height);
    private LTRect _blockControlZone = new LTRect(Screen.width / 2, 0, Screen.width / 2, Screen.height);

    private GameObject startingBlocks;
    private float _xProgress;
    private int _phase;
    private string startingText;
    private Queue _textQueue;
    public bool _blocksActivated;
    public GUIStyle focusStyle;

    // Use this for initialization
    void Start() {
        // Both highlight zones are made invisible at once. JumpFocus and GestureFocus fade them in
        // later.
        LeanTween.alpha(_blockControlZone, 0f, 0.01f);
        LeanTween.alpha(_jumpRegion, 0f, 0.01f);

        _textQueue = new Queue();

        startingBlocks = GameObject.Find("StartingBlocks");
        float aspectRatio = (float)Screen.width / Screen.height;
        startingText = "WELCOME TO HAZUMINO! MY NAME IS CHIP!";

        if (PlayerPrefs.HasKey("TutorialCheckpointX"))
            startingText = "LET'S TRY AGAIN :)";

        // Narrower screens, such as 4:3 at about 1.33, lift the guide by 2 units and push the text
        // further right.
        if (aspectRatio < 1.55f) {
            transform.position = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
            _textX = Screen.width * 0.16f;

        }
        else {
            _textX = Screen.width * 0.13f;
        }

        _textY = Screen.height / 50;
        // The text box starts just off the right edge and is 75% of the screen wide. Its height is
        // a fixed fraction of that width.
        _textRect = new LTRect(Screen.width, _textY, Screen.width * 0.75f, Screen.width * 0.75f * 0.16528925f);
        guideStyle.contentOffset = new Vector2(Screen.width / 29, Screen.width / 60);
        // The font scales with screen width. For example, 1280 pixels gives size 32.
        guideStyle.fontSize = Screen.width / 40;
        guideStyle.padding = new RectOffset(0, Screen.width / 7, 0, 0);

        LeanTween.alpha(_textRect, 0f, 0.01f);
        DrawText(startingText, false);
    }

    /// <summary>
    /// If blocks still have not been started after 6 s, this starts them and shows the highlight.
    /// </summary>
    private IEnumerator ActivateBlocksBackup() {
        yield return new WaitForSeconds(6f);
        if (!_blocksActivated) {
            TutorialBlockManager.Instance.StartUsingBlocks();
            GestureFocus(true);
            _blocksActivated = true;
        }
    }

    public void DrawText(string text, bool priority) {
        // The text done is never shown.
        if (text == "done" || (priority && startingText == "LET'S TRY AGAIN :)" && text != "LET'S TRY AGAIN :)")) {
            return;
        }

        if (text == "LET'S TRY AGAIN :)") {
            startingText = string.Empty;
        }

        _textQueue.Enqueue(text);

        // Plays at once if the message has priority, or if nothing is showing and this is the only
        // queued message. Otherwise it waits until AddText reaches it.
        if (priority || !_drawText && _textQueue.Count == 1) {
            LeanTween.alpha(_textRect, 0f, 0.01f);
            _textRect.x = Screen.width;
            _textToDraw = string.Empty;


            if (priority) {
                // A priority message cuts off the one being typed, which stays queued behind it:
                // the queue is turned until the new message is its head, taken off by AddText.
                StopCoroutine("AddText");
                // Example: the queue A, B, P has count 3. The loop runs for i = 1 and 2, moving A
                // and then B to the back, which leaves P, A, B.
                for (int i = 1; i < _textQueue.Count; i++) {
                    _textQueue.Enqueue(_textQueue.Dequeue());
                }
                _text = text;

            }
            else {
                _text = (string)_textQueue.Peek();
            }
            _drawText = true;
            StartCoroutine("AddText");
        }
    }

    /// <summary>
    /// Timing: 0.5 s to slide in, 0.005 s per letter, then a hold of letters × 0.02 + 0.35 s. For
    /// example, a 20-letter message is held for 0.75 s. It then waits 0.3 s before dequeuing and
    /// 0.2 s more before the next message.
    /// </summary>
    IEnumerator AddText() {
        _drawText = true;
        _textToDraw = string.Empty;

        LeanTween.alpha(_textRect, 1f, 0.5f);
        LeanTween.move(_textRect, new Vector2(_textX, _textY), 0.5f).setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(0.5f);

        int letters = 0;

        print(_text);
        foreach (char letter in _text.ToCharArray()) {
            _textToDraw += letter;
            letters++;
            audio.Play();
            yield return new WaitForSeconds(0.005f);
        }

        if (_text == "THE POWER OF BLOCKS! :D") {
            TutorialBlockManager.Instance.StartUsingBlocks();
            GestureFocus(true);
            _blocksActivated = true;
        }

        yield return new WaitForSeconds(letters * 0.02f + 0.35f);

        LeanTween.alpha(_textRect, 0f, 0.5f);
        LeanTween.move(_textRect, new Vector2(-Screen.width, _textY), 0.5f).setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(0.3f);
        // Removes the message just shown, which is always at the head, since priority messages are
        // rotated to the front.
        _textQueue.Dequeue();
        _text = string.Empty;
        _drawText = false;
        _textToDraw = string.Empty;

        yield return new WaitForSeconds(0.2f);
        if (_textQueue.Count > 0) {
            LeanTween.alpha(_textRect, 0f, 0.01f);
            _textRect.x = Screen.width;
            _drawText = false;
            _textToDraw = string.Empty;
            _text = (string)_textQueue.Peek();
            StartCoroutine("AddText");
        }
    }

    /// <summary>
    /// Slides the box out without dequeuing or clearing _drawText.
    /// </summary>
    public void FadeText() {
        LeanTween.alpha(_textRect, 0f, 0.5f);
        LeanTween.move(_textRect, new Vector2(-Screen.width, _textY), 0.5f).setEase(LeanTweenType.easeOutQuad);
    }

    /// <summary>
    /// Fades the right-hand zone, _blockControlZone.
    /// </summary>
    public void JumpFocus(bool on) {
        if (on) {
            LeanTween.alpha(_blockControlZone, 1f, 0.25f);
        }
        else {
            LeanTween.alpha(_blockControlZone, 0f, 0.25f);
        }
    }

    /// <summary>
    /// Fades the left-hand zone, _jumpRegion.
    /// </summary>
    public void GestureFocus(bool on) {
        if (on) {
            LeanTween.alpha(_jumpRegion, 1f, 0.25f);
        }
        else {
            LeanTween.alpha(_jumpRegion, 0f, 0.25f);
        }
    }

    /// <summary>
    /// Both zones are drawn every frame, and their visibility comes only from the alpha tweens.
    /// </summary>
    void OnGUI() {
        GUI.Box(_jumpRegion.rect, string.Empty, focusStyle);
        GUI.Box(_blockControlZone.rect, string.Empty, focusStyle);

        if (_drawText) {
            GUI.Box(_textRect.rect, _textToDraw, guideStyle);
        }
    }
}
