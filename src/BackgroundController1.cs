/*
 * Rotates a hue each frame from a random start and paints blocksMat and failLineMat in its
 * complement.
 */
using UnityEngine;

public class BackgroundController1 : MonoBehaviour {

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

    public Material failLineMat;

	// Use this for initialization
	void Start () 
    {
        h = Random.Range(0f, 1f);
	}
	
	// Update is called once per frame
	void Update () 
    {
        // isRunning becomes true on the first Update, so this reset runs only once.
        if (!isRunning)
        {
            alphaIncreasing = 0;
            alphaDecreasing = 1;
            isRunning = true;
        }

        decreasingColor = new Color(sceneHue.r, sceneHue.g, sceneHue.b, alphaDecreasing);
        increasingColor = new Color(sceneHue.r, sceneHue.g, sceneHue.b, alphaIncreasing);

        // With colourShiftRate 1, h moves 0.001 per frame and wraps at 1, a full cycle every 1000
        // frames; cH stays half a turn ahead.
        h += 0.001f * colourShiftRate;
        h = h % 1;

        cH = (h + 0.5f) % 1;
        compHue = new HSBColor(cH, 1, 1, 1f).ToColor();

        blocksMat.color = compHue;
        failLineMat.color = compHue;
	}
}
