/*
 * Shows queued guide messages one at a time in a box that slides in from the right, types its text
 * letter by letter with a sound per letter, holds, and then slides out to the left. DrawText feeds
 * a queue whose head is the message on screen. The AddText coroutine removes that head when it
 * finishes and restarts itself for the next message. A priority message interrupts the one being
 * shown.
 */
using UnityEngine;
using System.Collections;

public class Guide : MonoBehaviour {
	
	private static Guide _instance;
	
	private bool _drawText;
	private string _textToDraw;
	private string _text;
	private LTRect _textRect;
	private float _textY;
	private float _textX;
	private int _phase;
	private string startingText;
	public GUIStyle guideStyle;
	private System.Collections.Queue _textQueue;
	
	/// <summary>
	/// Any later copy destroys its whole GameObject, so the first guide to wake stays as Instance.
	/// </summary>
	void Awake(){
		if(_instance != null && _instance != this){
			Destroy(gameObject);
			return;
		} else {
			_instance = this;
		}
	}
	
	void Start() {
		_textQueue = new System.Collections.Queue();
		// Narrower screens, such as 4:3 at about 1.33, get the guide moved up 2 units and the text
		// box set further right.
		float ratio = (float)Screen.width/Screen.height;
		if(ratio < 1.55f){
			transform.position = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
			_textX = Screen.width * 0.16f;
		} else {
			_textX = Screen.width * 0.13f;
		}
		_textY = 0;
		_textRect = new LTRect(Screen.width, _textY, Screen.width * 0.75f, Screen.width * 0.75f * 0.16528925f);
		guideStyle.contentOffset = new Vector2(Screen.width/29, Screen.width/60);
		guideStyle.fontSize = Screen.width/40;
		guideStyle.padding = new RectOffset(0, Screen.width/7, 0, 0);
		LeanTween.alpha(_textRect, 0, 0.01f);
	}
	
	public void DrawText(string text, bool priority) {
		_textQueue.Enqueue(text);
		// After the enqueue, Count is 1 only if the queue was empty. So a normal message starts at
		// once only when nothing is showing, and otherwise AddText reaches it later.
		if(priority || _textQueue.Count == 1) {
			LeanTween.alpha(_textRect, 0, 0.01f);
			_textRect.x = Screen.width;
			_drawText = false;
			_textToDraw = string.Empty;
			if(priority){
				StopCoroutine("AddText");
				// Turns the queue until the new text is its head, so the cut-off one is shown
				// again after it.
				for(int i = 1; i < _textQueue.Count; i++){
					_textQueue.Enqueue(_textQueue.Dequeue());
				}
				_text = text;
			} else {
				_text = (string)_textQueue.Peek();
			}
			StartCoroutine("AddText");
		}
	}
	
	IEnumerator AddText(){
		_drawText = true;
		LeanTween.alpha(_textRect, 1, 0.5f);
		LeanTween.move(_textRect, new Vector2(_textX, _textY), 0.5f).setEase(LeanTweenType.easeOutQuad);
		
		yield return new WaitForSeconds(0.5f);
		int letters = 0;
		foreach(char letter in _text.ToCharArray()) {
			_textToDraw += letter;
			letters++;
			audio.Play();
			yield return new WaitForSeconds(0.01f);
		}
		// Hold time grows with length: 20 letters stay for 20*0.02+0.5 = 0.9 seconds after typing
		// ends.
		yield return new WaitForSeconds(letters*0.02f + 0.5f);
		LeanTween.alpha(_textRect, 0, 0.5f);
		LeanTween.move(_textRect, new Vector2(-Screen.width, _textY), 0.5f).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(0.3f);
		_textQueue.Dequeue();
		_text = string.Empty;
		_textToDraw = string.Empty;
		yield return new WaitForSeconds(0.2f);
		if(_textQueue.Count > 0){
			LeanTween.alpha(_textRect, 0, 0.01f);
			_textRect.x = Screen.width;
			_drawText = false;
			_textToDraw = string.Empty;
			_text = (string)_textQueue.Peek();
			StartCoroutine("AddText");
		}
	}
	
	public void HideText(){
		enabled = false;
	}
	
	void OnGUI(){
		if(_drawText) {
			GUI.Box(_textRect.rect, _textToDraw, guideStyle);
		}
	}
	
	public static Guide Instance {
		get { return _instance; }
	}
	
	public void OnApplicationQuit(){
		_instance = null;
	}
}
