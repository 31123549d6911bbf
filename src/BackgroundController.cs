/*
 * Cross-fades a cycle of five background materials while slowly rotating the scene hue. Each
 * Update advances hue h, tints the camera background with it, paints blocksMat and failLineMat in
 * the opposite hue, and steps one alpha up and one down. A coroutine advances animState every
 * switchDelay seconds and clears isRunning, which restarts the fade.
 */
using UnityEngine;
using System.Collections;

public class BackgroundController : MonoBehaviour {

    public Material flowerMat;
    public Material pulseMat;
    public Material sunMat;
    public Material starsMat;
    public Material planesMat;
    public Material blocksMat;

    public float h = 0;

    public float cH = 0;

    Color sceneHue;
    Color compHue;

    public int switchDelay;

    int animState = 0;

    bool isRunning = false;

    float alphaIncreasing = 0;
    float alphaDecreasing = 1;

    Color decreasingColor;
    Color increasingColor;

    public float fadeRate = 1;

    public float colourShiftRate;

    public Camera skyboxCam;

    public Material failLineMat;

	// Use this for initialization
	void Start () 
    {
        h = Random.Range(0f, 1f);
        animState = Random.Range(0, 4);
        flowerMat.color = Color.clear;
        pulseMat.color = Color.clear;
        sunMat.color = Color.clear;
        starsMat.color = Color.clear;
        planesMat.color = Color.clear;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // isRunning stays true until the coroutine advances animState, so the alphas reset once
        // per switchDelay period.
        if (!isRunning)
        {
            alphaIncreasing = 0;
            alphaDecreasing = 1;
            StartCoroutine(StartAnimationLoop());
            isRunning = true;
        }

        // Built before h advances below, so these colours and the camera use the previous frame's
        // hue.
        decreasingColor = new Color(sceneHue.r, sceneHue.g, sceneHue.b, alphaDecreasing);
        increasingColor = new Color(sceneHue.r, sceneHue.g, sceneHue.b, alphaIncreasing);
        skyboxCam.backgroundColor = sceneHue;

        h += 0.001f * colourShiftRate;
        h = h % 1;

        // Half a turn away: h 0.8 gives cH 0.3.
        cH = (h + 0.5f) % 1;

        sceneHue = new HSBColor(h, 1, 1, 1f).ToColor();
        compHue = new HSBColor(cH, 1, 1, 1f).ToColor();

        blocksMat.color = compHue;
        failLineMat.color = compHue;

        // With fadeRate 1 a fade takes about 100 frames; the guards let alpha pass 1 or 0 by up to
        // one step.
        if (alphaIncreasing <= 1)
        {
            alphaIncreasing += 0.01f * fadeRate;
        }

        if (alphaDecreasing >= 0)
        {
            alphaDecreasing -= 0.01f * fadeRate;
        }

        // Each state fades its new material in and the previous state's out, ending with planes,
        // so state 0 can fade planes out again.
        if (animState == 0)
        {
            sunMat.color = increasingColor;
            planesMat.color = decreasingColor;
        }
        else if (animState == 1)
        {
            sunMat.color = decreasingColor;
            flowerMat.color = increasingColor;
        }
        else if (animState == 2)
        {
            flowerMat.color = decreasingColor;
            pulseMat.color = increasingColor;
        }
        else if (animState == 3)
        {
            pulseMat.color = decreasingColor;
            starsMat.color = increasingColor;
        }
        else if (animState == 4)
        {
            starsMat.color = decreasingColor;
            planesMat.color = increasingColor;
        }
	}

    IEnumerator StartAnimationLoop()
    {
        yield return new WaitForSeconds(switchDelay);
        animState = (animState + 1) % 5;
        isRunning = false;
    }
}
