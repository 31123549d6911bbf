/*
 * Floating "+N" label: Start hides it at once, and ShowText writes the value to both the text and
 * its outline, plays the particles, and fades in while rising 2 units per second, then fades out.
 */
using UnityEngine;
using System.Collections;

public class CoinPickupText : MonoBehaviour {

    TextMesh _tm;
    public TextMesh _outline;

    bool _movingUp = false;

    ParticleSystem _particle;
	// Use this for initialization
	void Start () 
    {
        _tm = GetComponent<TextMesh>();
        _particle = GetComponentInChildren<ParticleSystem>();
        iTween.FadeTo(gameObject, 0, 0.01f);
	}
	
	// Update is called once per frame
	void Update () 
    {
	    if (_movingUp)
        {
            transform.position += 2 * Vector3.up * Time.deltaTime;
        }
	}

    public IEnumerator ShowText(int val)
    {
        _tm.text = "+" + val;
        _outline.text = "+" + val;
        _particle.Play();
        iTween.FadeTo(gameObject, 1, 0.3f);
        _movingUp = true;

        // The routine lasts about 1.3 s in all, so the label climbs roughly 2.6 units.
        yield return new WaitForSeconds(1f);
        iTween.FadeTo(gameObject, 0, 0.2f);
        yield return new WaitForSeconds(0.3f);
        _movingUp = false;
    }
}
