/*
 * Slides the new-high-score banner in from the right, then off to the left, playing its sound and
 * particles; the H key also triggers it.
 */
using UnityEngine;

public class NewHighscoreText : MonoBehaviour {

    // Use this for initialization
    void Awake () {
        GetComponentInChildren<ParticleSystem>().Stop();
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown("h")) {
            ShowText();
        }
	}

    public void ShowText() {
        audio.Play();
        GetComponentInChildren<ParticleSystem>().Play();
        transform.position = new Vector3(40, 6.5f, 1);
        LeanTween.move(gameObject, new Vector3(-3, 6, 1f), 0.3f).setEase(LeanTweenType.easeOutElastic);
        // The exit tween is delayed 1 s, so it starts 0.7 s after the 0.3 s entrance ends, and it
        // stops the particles when it completes.
        LeanTween.move(gameObject, new Vector3(-50, 6, 1f), 0.25f).setDelay(1f).setEase(LeanTweenType.easeInQuad).setOnComplete(DisableParticle);
    }

    void DisableParticle() {
        GetComponentInChildren<ParticleSystem>().Stop();
    }
}
