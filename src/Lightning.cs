/*
 * Flashes a sprite at random intervals: after timeToFlash seconds it jumps to a random x near its
 * start, fades in over 0.1 s, plays its sound, and fades out over 1 s, then picks a new interval
 * of 5 to 15 s.
 */
using UnityEngine;

public class Lightning : MonoBehaviour {

    float _timer;

    public SpriteRenderer renderer;

    float _originalX;

    public float timeToFlash = 1;

	// Use this for initialization
	void Start () 
    {
        _originalX = transform.position.x;

        float aRatio = (float)Screen.width / Screen.height;

        // Screens narrower than about 16:9 move it up 15 units.
        if (aRatio < 1.77f)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + 15, transform.position.z);
        }

        LeanTween.alpha(gameObject, 0, 0.1f);
	}
	
	// Update is called once per frame
	void Update () 
    {
        _timer += Time.deltaTime;

        if (_timer > timeToFlash)
        {
            float rX = _originalX + Random.Range(-50, 50);
            transform.position = new Vector3(rX, transform.position.y, transform.position.z);
            LeanTween.alpha(gameObject, 1, 0.1f);
            audio.Play();
            LeanTween.alpha(gameObject, 0, 1f).setDelay(0.1f);
            _timer = 0f;
            timeToFlash = Random.Range(5.0f, 15f);
        }
	}
}
