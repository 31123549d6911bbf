/*
 * Gives each clip a GUI button that cross-fades to it instantly, and holds Animator layer 1 at
 * full weight while the left mouse button is down.
 */
using UnityEngine;

public class FaceUpdate : MonoBehaviour {
	public AnimationClip[] animations;
	private Animator anim;
	public float delayWeight;
	private float current;
	
	// Use this for initialization
	private void Start () {
		anim = GetComponent<Animator>();
	}
	
	private void OnGUI(){
		foreach(AnimationClip a in animations){
			if(GUILayout.Button(a.name)){
				anim.CrossFade(a.name,0);
			}
		}
	}
	
	// Update is called once per frame
	private void Update () {
		if(Input.GetMouseButton(0)){
			current=1;
		}else{
			// Eases toward 0 each frame; with delayWeight 0.1, current goes 1, 0.9, 0.81.
			current = Mathf.Lerp(current,0,delayWeight);
		}
		anim.SetLayerWeight(1,current);
	}
}
