/*
 * Plays menu music as one shared instance, an intro clip followed by a loop, with music-only and
 * global mute flags kept in PlayerPrefs. Awake keeps the first instance, Start applies the saved
 * mutes and begins playback, and the toggles flip a flag then save both.
 */
using UnityEngine;
using System.Collections;

public class MainMenuMusic : MonoBehaviour {

	public bool _mutedAll;
	public bool _mutedMusic;

	public AudioClip intro;
	public AudioClip loop;
	public AudioClip login;
	public AudioClip logout;
	public AudioSource introSource;
	public AudioSource loopSource;

	private float defaultVolume = 0.25f;
	public bool playIntro = true;

	private static MainMenuMusic _instance;

	public static MainMenuMusic Instance {
		get {
			return _instance;
		}
	}

	void Awake() {
		// Any later copy destroys its own object, so only the registered instance plays.
		if(_instance != null && _instance != this) {
			Destroy(this.gameObject);
			return;
		} else {
			_instance = this;
		}
	}

	// Use this for initialization
	void Start () {
		// A missing key reads as 0, so both mutes default to off.
		if(PlayerPrefs.GetInt("MutedMusic") == 1) {
			_mutedMusic = true;
		} else {
			_mutedMusic = false;
		}

		if(PlayerPrefs.GetInt("MutedAll") == 1) {
			_mutedAll = true;
		} else {
			_mutedAll = false;
		}

		introSource.clip = intro;
		loopSource.clip = loop;

		if(_mutedMusic) {
			introSource.volume = 0.0f;
			loopSource.volume = 0.0f;
		} else {
			introSource.volume = defaultVolume;
			loopSource.volume = defaultVolume;
		}

		if(_mutedAll) {
			AudioListener.volume = 0.0f;
		} else {
			AudioListener.volume = 1.0f;
		}

		if(playIntro == true) {
			StartCoroutine("IntroThenLoopMusic");
		} else {
			loopSource.Play();
		}
	}

	public void SkipIntroMusic() {
		// Stopping by the same string it was started with prevents the coroutine from starting the
		// loop again after its wait ends.
		StopCoroutine("IntroThenLoopMusic");
		introSource.Stop();
		loopSource.Play();
	}

	public void ToggleMuteAll() {
		if(_mutedAll) {
			AudioListener.volume = 1.0f;
			_mutedAll = false;
		} else {
			AudioListener.volume = 0.0f;
			_mutedAll = true;
		}
		SaveMuteSettings();
	}

	public void ToggleMuteMusic() {
		if(_mutedMusic) {
			introSource.volume = defaultVolume;
			loopSource.volume = defaultVolume;
			_mutedMusic = false;
		} else {
			introSource.volume = 0.0f;
			loopSource.volume = 0.0f;
			_mutedMusic = true;
		}
		SaveMuteSettings();
	}

	/// <summary>
	/// Unlike the toggle, this does not save, so the next Start restores the stored setting.
	/// </summary>
	public void MuteMusic() {
		introSource.volume = 0f;
		loopSource.volume = 0f;
		_mutedMusic = true;
	}

	public void SaveMuteSettings() {
		if(_mutedMusic) {
			PlayerPrefs.SetInt("MutedMusic",1);
		} else {
			PlayerPrefs.SetInt("MutedMusic",0);
		}
		if(_mutedAll) {
			PlayerPrefs.SetInt("MutedAll",1);
		} else {
			PlayerPrefs.SetInt("MutedAll",0);
		}
		PlayerPrefs.Save();
	}

	public IEnumerator IntroThenLoopMusic() {
		introSource.Play();
		// Waiting the intro clip's length starts the loop as the intro finishes.
		yield return new WaitForSeconds(intro.length);
		loopSource.Play();
	}

	public void PlayLogin(bool loggingIn) {
		if(loggingIn) {
			introSource.PlayOneShot(login);
		} else {
			introSource.PlayOneShot(logout);
		}
	}

	public void KillMe() {
		// Clearing the static reference lets a later instance register in Awake instead of
		// destroying itself.
		_instance = null;
		Destroy(this.gameObject);
	}

	public void OnApplicationQuit() {
		_instance = null;
	}

}
