/*
 * Pooled scenery prop that moves along x each physics step by the shared static velocity times its
 * own speedScale, and hands itself back to BlockManager once it passes its left limit.
 */
using UnityEngine;

public class BackgroundProp : MonoBehaviour {

    public static float velocity;

    public bool inUse = false;

    public float myZ;

    public bool bigProp = false;

    public float speedScale = 1f;

	// Use this for initialization
	void Start () 
    {
	    if (myZ == 0)
        {
            myZ = transform.position.z;
        }
	}

    public void Initialise(Vector3 spawnPos)
    {
        inUse = true;

        transform.position = spawnPos;
    }
	
	// Update is called once per frame
	void FixedUpdate () 
    {
        if (!inUse)
        {
            return;
        }

        // Big props get 10 more units before being returned; the limits are only reached when
        // speedScale * velocity is negative.
        if ((!bigProp && transform.position.x <= -70) || (bigProp && transform.position.x <= -80))
        {
            inUse = false;
            BlockManager.Instance.ReturnProp(gameObject);
        }

        transform.position = new Vector3(transform.position.x + (speedScale * velocity * Time.deltaTime), transform.position.y, transform.position.z);
	}
}
