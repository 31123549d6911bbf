/*
 * Shows a rounded frames-per-second figure at bottom centre; a coroutine samples 1/deltaTime 0.1 s
 * in, then waits 0.5 s, and shows X whenever time is scaled.
 */
using UnityEngine;
using System.Collections;

public class FPSCounter : MonoBehaviour
{
	private string label = "";
	private float count;

	public GUISkin skin;	
	IEnumerator  Start()
	{
		GUI.depth = 2;
		while (true)
		{
			if (Time.timeScale == 1)
			{   
				yield return new WaitForSeconds(0.1F);
				count = 1 / Time.deltaTime;
				label = "" + (Mathf.Round (count));
			}
			else
			{   
				label = "X";
			}
			yield return new WaitForSeconds(0.5F);
		}
	}
	
		void OnGUI()
	{
		GUI.skin = skin;
		GUI.Box(new Rect(Screen.width/2 - 50, Screen.height - 50, 100, 50), label);
	}
}
