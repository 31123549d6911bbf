// Stand-in for the Android native plugin's rate-us dialog: prints its texts and stays open until the host answers it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An open native dialog, on its own GameObject kept across level loads. Nothing answers it by
/// itself: the host calls Answer on Open. Dialogs opened while another is open stack, and Open is
/// the newest.
/// </summary>
public class AndroidRateUsPopUp : EventDispatcher {
	private static readonly List<AndroidRateUsPopUp> _open = new List<AndroidRateUsPopUp>();
	private string _url;

	/// <summary>
	/// The dialog on top, or null when none is open.
	/// </summary>
	public static AndroidRateUsPopUp Open {
		get {
			_open.RemoveAll(popup => popup == null);
			return _open.Count == 0 ? null : _open[_open.Count - 1];
		}
	}

	public static AndroidRateUsPopUp Create(string title, string message, string url) {
		GameObject go = new GameObject("AndroidRateUsPopUp");
		Object.DontDestroyOnLoad(go);
		AndroidRateUsPopUp popup = go.AddComponent<AndroidRateUsPopUp>();
		popup._url = url;
		_open.Add(popup);
		Debug.Log("RateUs: dialog open: \"" + title + "\" \"" + message + "\" (RATED, REMIND, DECLINED)");
		return popup;
	}

	/// <summary>
	/// Closes the dialog, opens the store page when rated, dispatches CEvent.COMPLETE with the
	/// result as data, then destroys the dialog's GameObject.
	/// </summary>
	public void Answer(AndroidDialogResult result) {
		if (!_open.Remove(this)) {
			Debug.Log("RateUs: dialog is not open, answer " + result + " ignored");
			return;
		}
		Debug.Log("RateUs: answered " + result);
		if (result == AndroidDialogResult.RATED) {
			Application.OpenURL(_url);
		}
		dispatch(CEvent.COMPLETE, result);
		Destroy(gameObject);
	}
}
