// Stand-in for the Android native plugin's Twitter client: sign-in and posts are printed, nothing is sent.
using System.Collections;
using UnityEngine;

/// <summary>
/// Init answers at once. AuthenticateUser authorises on the next frame, as the sign-in page
/// answers after the call has returned. A post is printed and succeeds when authorised.
/// </summary>
public class AndroidTwitterManager : SA_Singleton<AndroidTwitterManager> {
	private bool _isAuthed;
	private readonly TwitterUserInfo _userInfo = new TwitterUserInfo();

	public bool IsAuthed {
		get { return _isAuthed; }
	}

	public TwitterUserInfo userInfo {
		get { return _userInfo; }
	}

	public void Init(string consumerKey, string consumerSecret) {
		Debug.Log("Twitter: initialised");
		dispatch("twitter_inited");
	}

	public void AuthenticateUser() {
		Debug.Log("Twitter: authorising the user");
		StartCoroutine(FinishAuthentication());
	}

	private IEnumerator FinishAuthentication() {
		yield return null;
		_isAuthed = true;
		Debug.Log("Twitter: user authorised");
		dispatch("authentication_succeeded");
	}

	public void Post(string text, Texture2D picture) {
		if (!_isAuthed) {
			Debug.Log("Twitter: post refused, not authorised: " + text);
			dispatch("post_failed");
			return;
		}
		string size = picture == null ? "no picture" : "picture " + picture.width + "x" + picture.height;
		Debug.Log("Twitter: posted \"" + text + "\" with " + size);
		dispatch("post_succeeded");
	}

	public void LogOut() {
		_isAuthed = false;
		Debug.Log("Twitter: logged out");
	}
}

/// <summary>
/// The authorised user's profile; the image loads are only printed.
/// </summary>
public class TwitterUserInfo {
	public void LoadProfileImage() {
		Debug.Log("Twitter: profile image requested");
	}

	public void LoadBackgroundImage() {
		Debug.Log("Twitter: background image requested");
	}
}
