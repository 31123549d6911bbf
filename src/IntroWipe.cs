/*
 * Slides each bar in bars along x with LeanTween, keeping its y and setting z to 0, one bar after
 * another. All methods except the skip are coroutines and must be started with StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public class IntroWipe : MonoBehaviour {

    public GameObject[] bars;

    public GameObject blockManager;

    public bool mainMenu = false;

	// Use this for initialization
	IEnumerator Start () 
    {
        if (mainMenu)
        {
            yield return null;
        }
	}

    public IEnumerator MainGameWipe()
    {
        foreach (GameObject b in bars)
        {
            LeanTween.move(b, new Vector3(-0.5f, b.transform.position.y, 0f), Random.Range(0.1f, 0.5f));
            yield return new WaitForSeconds(Random.Range(0.01f, 0.1f));
        }
    }

    public IEnumerator MainMenuIntro()
    {
        foreach (GameObject b in bars)
        {
            LeanTween.move(b, new Vector3(1.5f, b.transform.position.y, 0f), 0.3f);
            yield return new WaitForSeconds(0.25f);
        }
    }

    public void SkipMainMenuIntro()
    {
        foreach (GameObject b in bars)
        {
            // Cancels running tweens first so they cannot keep moving the bar after it is snapped
            // to the intro's end position of 1.5.
            LeanTween.cancel(b);
            b.transform.position = new Vector3(1.5f, b.transform.position.y, 0);
        }
    }

    public IEnumerator MainMenuWipe()
    {
        foreach (GameObject b in bars)
        {
            // Faster than the game wipe: each bar takes 0.1 to 0.2 s and the next starts 0.01 to
            // 0.02 s later.
            LeanTween.move(b, new Vector3(0.5f, b.transform.position.y, 0f), Random.Range(0.1f, 0.2f));
            yield return new WaitForSeconds(Random.Range(0.01f, 0.02f));
        }
    }
}
