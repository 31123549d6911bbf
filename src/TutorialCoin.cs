using UnityEngine;

/// <summary>
/// Spins its mesh around the Y axis at 50 degrees per second.
/// </summary>
public class TutorialCoin : MonoBehaviour {

    private float _rotation;
    public GameObject mesh;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Rotation is set from the running angle rather than added, so the spin stays frame-rate
        // independent.
        mesh.transform.rotation = Quaternion.Euler(new Vector3(0, _rotation, 0));
        _rotation += 50 * Time.deltaTime;
	}
}
