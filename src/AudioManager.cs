using UnityEngine;
using System.Collections;

/// <summary>
/// The stage and tutorial music. It is the main menu's music and mute logic, kept across level
/// loads so a retry keeps playing, until stage select or the unlock screen ends it with KillMe.
/// </summary>
public class AudioManager : MainMenuMusic {

	private static AudioManager _instance;

	public static new AudioManager Instance {
		get {
			return _instance;
		}
	}

	void Awake() {
		// A copy from a reloaded scene destroys its whole GameObject and leaves the kept one.
		if(_instance != null && _instance != this) {
			Destroy(this.gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	public new void KillMe() {
		_instance = null;
		Destroy(this.gameObject);
	}
}
