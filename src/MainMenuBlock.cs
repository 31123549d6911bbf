/*
 * Keeps a spinning block falling through the menu backdrop, respawning it above view at a random X
 * and depth whenever it drops below y = -5.
 */
using UnityEngine;

public class MainMenuBlock : MonoBehaviour {

	private Rigidbody2D _rigidbody;
	public int tier;

	// Use this for initialization
	void Start () {
		_rigidbody = GetComponent<Rigidbody2D>();
		// Tier 0 keeps its placed height; other tiers start at an integer height from 15 to 29.
		if(tier == 0) {
			transform.position = new Vector3(Random.Range(-15f,15f),transform.position.y,Random.Range(5f,8f));
		} else {
			transform.position = new Vector3(Random.Range(-15f,15f),Random.Range(15,30),Random.Range(5f,8f));
		}
		_rigidbody.AddTorque(Random.Range(1000,2000));	
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.position.y < -5) {
			if(tier == 0) {
				transform.position = new Vector3(Random.Range(-15f,15f),Random.Range(12,20),Random.Range(5f,8f));
			} else {
				transform.position = new Vector3(Random.Range(-15f,15f),Random.Range(16,30),Random.Range(5f,8f));
			}
			// Zeroing velocity stops each respawn keeping its falling speed.
			_rigidbody.velocity = Vector3.zero;
		}
	}
}
