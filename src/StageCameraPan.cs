/*
 * Pans the camera against a one-finger drag, scaled by speed and frame time, then clamps it to a
 * fixed rectangle with Z set to 0.
 */
using UnityEngine;

public class StageCameraPan : MonoBehaviour {

	public float speed = 0.5f;
	private int MIN_X = -7;
	private int MAX_X = 17;
	private int MIN_Y = -7;
	private int MAX_Y = 3;

	// Use this for initialization
	void Start () {
		// Triples the inspector speed once, so 0.5 becomes 1.5.
		speed *= 3;
	}

	void FixedUpdate() {
		if(Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Moved) {
				Vector2 delta = Input.GetTouch(0).deltaPosition;
				transform.Translate(-delta.x * speed * Time.deltaTime,-delta.y * speed * Time.deltaTime,0);
				transform.position = new Vector3(
					Mathf.Clamp(transform.position.x, MIN_X, MAX_X),
					Mathf.Clamp(transform.position.y, MIN_Y, MAX_Y),
					0
				);
			}
		}
	}

}
