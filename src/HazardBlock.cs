/*
 * Moves a pooled hazard horizontally at a shared speed while it is in use, and hands it back to
 * BlockManager once its x reaches -25 or less.
 */
using UnityEngine;

public class HazardBlock : MonoBehaviour {

    private Rigidbody2D _rigidbody;
    /// <summary>
    /// Shared by every hazard. Each hazard moves at this value times its own speedScale; for
    /// example, 4 * 1.5 = 6.
    /// </summary>
    public static float velocity = 0f;

    public bool inUse = false;
    public float speedScale = 1.0f;

	void Start () {
        _rigidbody = GetComponent<Rigidbody2D>();
	}

	void Update () {
        if (inUse) {
            //Reset if it passes the left side of the screen
            if (transform.position.x <= -25) {
                BlockManager.Instance.ReturnHazard(gameObject);
                _rigidbody.velocity = Vector3.zero;
            }

            _rigidbody.velocity = new Vector3(velocity*speedScale,0f,0f);

        }
	}


    public void InitHazard() {
        inUse = true;
        // Restarts the child particle effect each time the hazard is taken from the pool.
        GetComponentInChildren<ParticleSystem>().Play();
    }

    public void ResetHazard() {
        inUse = false;
    }

}
