/*
 * One of two leapfrogging background pieces: each frame it moves by the shared velocity times
 * speedScale, and once past x -70 it jumps to 152.5 units right of its partner, taking the
 * partner's y and z too.
 */
using UnityEngine;

public class ScrollingBackground : MonoBehaviour {

    public static float velocity;

    public GameObject partner;

    public bool top = false;

    public float speedScale = 1f;

	// Use this for initialization
    void Start()
    {
        // Only the top piece adjusts for aspect ratio.
        if (!top)
        {
            return;
        }
        float aRatio = (float)Screen.width / Screen.height;

        if (aRatio < 1.55f)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + 6, transform.position.z);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        transform.position = new Vector3(transform.position.x + (speedScale * velocity) * Time.deltaTime, transform.position.y, transform.position.z);

        if (transform.position.x < -70f)
        {
            transform.position = partner.transform.position + (Vector3.right * 152.5f);
        }
	}
}
