/*
 * Reveals each sprite in bros and scales it up over one second with a cubic ease-in, one every
 * 0.25 s; PlayEffect only runs when started as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class BlockDeathEffect : MonoBehaviour 
{
    public GameObject[] bros;
	// Use this for initialization
	void Start () 
    {
	    
	}

    public IEnumerator PlayEffect()
    {
        foreach (GameObject b in bros)
        {
            b.GetComponent<SpriteRenderer>().enabled = true;
            LeanTween.scale(b, new Vector3(550, 400, 1f), 1f).setEase(LeanTweenType.easeInCubic);
            yield return new WaitForSeconds(0.25f);
        }
    }

    public void TurnOnBro()
    {
        bros[2].GetComponent<SpriteRenderer>().enabled = true;
    }
}
