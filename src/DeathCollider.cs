/*
 * Ends the run when a Block hits this collider while the player is alive. If that block was the
 * controlled one, an achievement is reported first, and the block is then made uncontrollable.
 */
using UnityEngine;

public class DeathCollider : MonoBehaviour {
	
	private PlayerCharacter _pc;
	
	void Start () {
		_pc = GameObject.Find("PlayerCharacter").GetComponent<PlayerCharacter>();
	}

	void OnCollisionEnter2D(Collision2D col) {
		if (_pc.alive) {
			if (col.gameObject.tag == "Block") {
				//Whoops
				if (col.gameObject.GetComponent<Block>().controllable) {
					print ("killed yourself");
					SocialManager.ReportAchievement("achievement_whoops");
				}
				print("due");
				_pc.Die(1);
				col.gameObject.GetComponent<Block>().controllable = false;
				print("SHIT SON YOU DEAD");
			}

		}
	}
}
