/*
 * Instantiates a character prefab loaded from Resources under "Characters/", parents it to this
 * object and poses it for either the main menu or the character select screen. It then drives
 * short tweened or animated moves on that one instance. When SpawnSelected gets null, as it does
 * from Start, it reads the saved "SelectedCharacter" preference. DeleteAndSpawnNew destroys the
 * current instance before spawning another, so only one reference is kept in spawned. The run,
 * jump and poke methods all act on spawned, so a spawn must have happened first.
 */
using UnityEngine;

public class CharacterSpawner : MonoBehaviour {

	private GameObject spawned;

	public bool mainMenu;
	public bool charSelect;

	private void Start() {
		SpawnSelected(null);
	}

	public void SpawnSelected(string name) {
		string selectedCharacter;
		// A null name means the saved selection; any non-null name is used as the resource path
		// suffix as given.
		if (name == null) {
			selectedCharacter = PlayerPrefs.GetString("SelectedCharacter");
		} else {
			selectedCharacter = name;
		}
		
		Vector3 pos = this.transform.position;
		//Slight offset to align it with the transform's position
		spawned = (GameObject) Instantiate(Resources.Load("Characters/" + selectedCharacter), new Vector3(pos.x - 0.3f, pos.y - 0.4f, 0.0f), Quaternion.Euler(0, 90, 0));
		spawned.transform.parent = this.gameObject.transform;

		// mainMenu is checked first, so if both flags are set the menu pose wins; with neither set
		// the character keeps the offset position and 90 degree turn from Instantiate.
		if (mainMenu) {
			spawned.transform.rotation = Quaternion.Euler(0, 120, 0);
			spawned.transform.position = this.transform.position - Vector3.up * 0.2f;
		} else if (charSelect) {
			spawned.transform.rotation = Quaternion.Euler(0, 145, 0);
			spawned.transform.position = this.transform.position;
			spawned.GetComponentInChildren<ParticleSystem>().Stop();
			spawned.GetComponentInChildren<Animator>().SetBool("Idle", true);
			
		}
	}

	public void DeleteAndSpawnNew(string name) {
		// Destroy takes effect at the end of the frame, but spawned is overwritten at once, so
		// later calls act only on the new instance.
		Destroy(spawned);
		SpawnSelected(name);
	}
	
	public void CharacterRunOff() {
		spawned.GetComponentInChildren<Animator>().SetBool("Idle", false);
		spawned.GetComponentInChildren<Animator>().CrossFade("Run 0", 0.1f, 0);
		Vector3 end = this.transform.position;
		
		// The target is 5 units right of the spawner itself, not of the character, reached over
		// 0.8 s.
		end.x += 5.0f;
		
		LeanTween.move(spawned, end, 0.8f).setEase(LeanTweenType.easeOutQuad);		
	}
	
	public void CharacterJump() {
		Vector3 up = spawned.transform.position + Vector3.up * 1.5f;
		Vector3 down = spawned.transform.position;
		
		spawned.GetComponentInChildren<Animator>().CrossFade("JumpUp", 0.1f, 0);
		LeanTween.move(spawned, up, 0.5f).setEase(LeanTweenType.easeOutQuad);
		// The fall starts as the 0.5 s rise ends and returns to the position captured before the
		// jump, 0.75 s in total.
		LeanTween.move(spawned, down, 0.25f).setDelay(0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void CharacterPoke() {
		spawned.GetComponentInChildren<Animator>().CrossFade("JumpPrep", 0.01f, 0, 0.8f);
		audio.Play();
	}
}
