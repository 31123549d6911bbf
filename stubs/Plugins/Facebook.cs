// Stand-in for the Facebook SDK: init, login, feed posts and Graph API calls are printed; login succeeds at once for the local user.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook {
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod {
		GET
	}
}

/// <summary>
/// The answer handed to a FacebookDelegate. Nothing reads it, so it carries nothing.
/// </summary>
public class FBResult {
}

public static class FB {
	private static bool _isLoggedIn;

	public static bool IsLoggedIn {
		get { return _isLoggedIn; }
	}

	public static void Init(Action onInitComplete) {
		Debug.Log("Facebook: SDK initialised");
		if (onInitComplete != null) {
			onInitComplete();
		}
	}

	public static void Login(string scope, Facebook.FacebookDelegate callback) {
		_isLoggedIn = true;
		Debug.Log("Facebook: local user logged in with permissions " + scope);
		if (callback != null) {
			callback(new FBResult());
		}
	}

	public static void Logout() {
		_isLoggedIn = false;
		Debug.Log("Facebook: logged out");
	}

	public static void Feed(string caption) {
		Debug.Log("Facebook: feed post: " + caption);
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, Dictionary<string, string> formData) {
		Debug.Log("Facebook: API " + method + " " + query);
		if (callback != null) {
			callback(new FBResult());
		}
	}
}
