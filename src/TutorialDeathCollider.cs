/*
 * Kills the tutorial player when a block touches this collider. If that block was the one being
 * controlled, it reports an achievement first.
 */
using UnityEngine;

public class TutorialDeathCollider : MonoBehaviour {

    private TutorialPlayerCharacter _pc;

	// Use this for initialization
	void Start () {
        _pc = GameObject.Find("PlayerCharacter").GetComponent<TutorialPlayerCharacter>();
	
	}
	
    void OnCollisionEnter2D(Collision2D col) {
        // Only acts while the character is alive and only for objects tagged Block.
        if (_pc.alive && col.gameObject.tag == "Block") {
            // The achievement for blowing up your own blocks
            if (col.gameObject.GetComponent<TutorialBlock>().controllable) {
                print("killed yourself");
                SocialManager.ReportAchievement("achievement_whoops");
            }
            print("due");
            _pc.Die(1);
            print("SHIT SON YOU DEAD");
        }
    }
}
