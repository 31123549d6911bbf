/*
 * Makes the first tilesToReveal bridge tiles visible, which needs tilesToReveal no larger than
 * tiles.Length.
 */
using UnityEngine;

public class StageSelectBridge : MonoBehaviour {

	public GameObject[] tiles;

	void Start() {
	}

	public void RevealTiles(int tilesToReveal) {
		for (int i = 0; i < tilesToReveal; i++) {
			tiles[i].GetComponent<SpriteRenderer>().enabled = true;
		}
	}	
}
