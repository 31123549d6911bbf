/*
 * Leapfrogging ground piece: it moves by the shared static velocity each frame and, once past x
 * -60, jumps to 100 units right of its partner.
 */
using UnityEngine;

public class ScrollingGround : MonoBehaviour {

    public static float velocity;

    public GameObject partner;
	
	// Update is called once per frame
	void Update () 
    {
        transform.position = new Vector3(transform.position.x + velocity * Time.deltaTime, transform.position.y, transform.position.z);

        if (transform.position.x < -60f)
        {
            transform.position = partner.transform.position + (Vector3.right * 100f);
        }
	}
}
