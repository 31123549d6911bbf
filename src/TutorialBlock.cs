/*
 * Drives one block of the tutorial's block play. A block in use drifts along x at the shared
 * static velocity, with y held at _fixedY. The controllable block is pinned at _fixedX and answers
 * the arrow keys by stepping up or down, rotating, or slamming left under physics. Its first
 * collision ends control, asks TutorialBlockManager for the next block and, unless it hit the
 * player, freezes it.
 */
using UnityEngine;
using System.Collections;

public class TutorialBlock : MonoBehaviour {
	public enum BlockType
	{			//Sets up the enumerator that will contain all possible tetrominoe types. The I Block is referred to as the "Straight" block here
		I, L, J, S, Z, T, O, Starting
	}
	public BlockType type;
    public bool inUse;
    public bool controllable;
	public static float velocity;
	public float _fixedY;
	public float _fixedX;
	public bool slamming;
	public bool inFailZone;
	public GameObject[] colliders;
	public int usedCount;
	private Rigidbody2D _rigidbody;
	
	void Start(){
		_rigidbody = GetComponent<Rigidbody2D>();
		_fixedY = transform.position.y;
		if(type == BlockType.Starting && PlayerPrefs.HasKey("TutorialCheckpointX")){
			transform.position = new Vector3(PlayerPrefs.GetInt("TutorialCheckpointX"), 0f, 0f);
		}
	}
	
	public void RandomStartRotation() {
		int startRot = Random.Range(0,4);
		switch(startRot){
		case 0:	//0 degrees
			break;
		case 1:	//90 degrees
			gameObject.transform.rotation = Quaternion.Euler(0,0,90);
			break;
		case 2:	//180 degrees
			gameObject.transform.rotation = Quaternion.Euler(0,0,180);
			if(type == BlockType.I){
				TutorialBlockManager.Instance.guideLineIBlockSpecialCase = true;
			}
			break;
		case 3:	//270 degrees
			gameObject.transform.rotation = Quaternion.Euler(0,0,270);
			break;
		}
	}
	
	void Update(){
		if(!inUse){
			return;
		}
		// Past x = -24 a block is handed back to the manager. If it was the active block still
		// under control, the next block is requested.
		if(transform.position.x <= -24){
			if(type == BlockType.Starting){
				//The starting block is never returned.
			} else {
				TutorialBlockManager.Instance.ReturnBlock(gameObject);
				if(controllable && TutorialBlockManager.Instance.activeBlock == gameObject){
					TutorialBlockManager.Instance.ReadyToSpawnBlock();
				}
			}
		}
		if(inUse) {
			//moving
			transform.position = new Vector2(transform.position.x + Time.deltaTime * velocity, _fixedY);
			if(controllable){
				if(Input.GetKeyDown("up")){
					MoveBlockUp();
				} else if(Input.GetKeyDown("down")){
					MoveBlockDown();
				}
				if(Input.GetKeyDown("left")){
					SlamBlock();
				}
				if(Input.GetKeyDown("right")){
					RotateBlock();
				}
				// This overrides the x set above, so a controllable block keeps its column until
				// slammed and is then pushed left at 60 units per second.
				if(!slamming){
					transform.position = new Vector3(_fixedX, transform.position.y, transform.position.z);
				} else {
					_rigidbody.velocity = new Vector3(-60, 0, 0);
				}
			}
		}
	}
		
	public void MoveBlockUp() {
		if(slamming){return;}
		// The check comes before the step, so _fixedY can reach 11: from 10 it moves to 11, and
		// from 11 only the invalid sound plays. MoveBlockDown mirrors this down to -11.
		if(_fixedY <= 10){
			_fixedY++;
			TutorialBlockManager.Instance.PlayActionSound();
			GameObject.Find("PlayerCharacter").GetComponent<TutorialPlayerCharacter>().movedUp = true;
		} else {
			TutorialBlockManager.Instance.PlayInvalidSound();
		}
	}
	
	public void MoveBlockDown() {
		if(slamming){return;}
		if(_fixedY >= -10){
			_fixedY--;
			TutorialBlockManager.Instance.PlayActionSound();
			GameObject.Find("PlayerCharacter").GetComponent<TutorialPlayerCharacter>().movedDown = true;
		} else {
			TutorialBlockManager.Instance.PlayInvalidSound();
		}
	}
	
	public void SlamBlock(){
		slamming = true;
		TutorialBlockManager.Instance.PlaySlamSound();
		GameObject.Find("PlayerCharacter").GetComponent<TutorialPlayerCharacter>().slammed = true;
		EnableColliders(true);
	}
	
	public void RotateBlock(){
		if(!slamming) {
			CheckForGuideLineIBlockSpecialCase();
			// In iTween an amount of -0.25 is a quarter turn, so each press turns the block 90
			// degrees clockwise over 0.02 s.
			iTween.RotateBy(gameObject, iTween.Hash("amount", new Vector3(0,0, -0.25f), "time", 0.02f, "easetype", "linear"));
			GameObject.Find("PlayerCharacter").GetComponent<TutorialPlayerCharacter>().rotated = true;
			TutorialBlockManager.Instance.PlayActionSound();
		} else {
			TutorialBlockManager.Instance.PlayInvalidSound();
		}
	}
	
	public void CheckForGuideLineIBlockSpecialCase(){
		if(TutorialBlockManager.Instance.guideLineOn && type == BlockType.I){
			if(Mathf.Abs(transform.rotation.eulerAngles.z - 90 - 180) < 0.5f) {
				TutorialBlockManager.Instance.guideLineIBlockSpecialCase = true;
			} else {
				TutorialBlockManager.Instance.guideLineIBlockSpecialCase = false;
			}
		}
	}
	
	void OnCollisionEnter2D(Collision2D col){
		BlockCollision(col);
	}
	
	public void BlockCollision(Collision2D col) {
		// A block stopping beyond x = 10 is in the fail zone. The manager records it, and
		// PlayerControlsDone is called unless the player is marked blockmaster.
		if(transform.position.x > 10){
			TutorialBlockManager.Instance.failZoneFree = false;
			TutorialBlockManager.Instance.failZoneBlock = gameObject;
			if(!FindObjectOfType<TutorialPlayerCharacter>().blockmaster){
				FindObjectOfType<TutorialPlayerCharacter>().PlayerControlsDone();
			}
		}
		slamming = false;
		if(controllable) {
			controllable = false;
			TutorialBlockManager.Instance.ReadyToSpawnBlock();
			TutorialBlockManager.Instance.PlayBlockHitParticle(col.contacts[0].point);
		}
		controllable = false;
		// Hitting the player leaves the body under physics; anything else freezes it as kinematic.
		if(col.gameObject.tag != "Player") {
			if(_rigidbody != null) {
				_rigidbody.isKinematic = true;
			}
			TutorialBlockManager.Instance.PlayHitSound();
		}
	}
	
	public void EnableColliders(bool on){
		// I, O and the starting block have one box collider on the root; the other shapes toggle
		// each child in colliders.
		if(type == BlockType.I || type == BlockType.Starting || type == BlockType.O){
			GetComponent<BoxCollider2D>().enabled = on;
		} else {
			foreach(GameObject collider in colliders){
				collider.GetComponent<BoxCollider2D>().enabled = on;
			}
		}
	}
	
	public void ResetBlock() {
		inUse = false;
		controllable = true;
		EnableColliders(false);
		_rigidbody.isKinematic = false;
		_rigidbody.velocity = Vector2.zero;
		slamming = false;
	}
	
	/// <summary>
	/// The block appears 6.5 units right of its target, at the manager's x, and tweens in over 0.05
	/// s. Update ignores it until inUse and controllable are set after the wait.
	/// </summary>
	public IEnumerator InitialiseActiveBlock(){
		_fixedY = Random.Range(3, -5);
		_fixedX = TutorialBlockManager.Instance.gameObject.transform.position.x - 6.5f;
		RandomStartRotation();
		//New comes closer
		transform.position = new Vector2(_fixedX + 6.5f, _fixedY);
		LeanTween.move(gameObject, new Vector3(_fixedX, _fixedY, 0), 0.05f).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(0.05f);
		controllable = true;
		inUse = true;
		usedCount++;
	}
}
