using UnityEngine;

/// <summary>
/// Persistent singleton, kept on the SocialManager GameObject, that initialises the Facebook SDK,
/// logs in with the publishing permission and posts feed captions.
/// </summary>
public class FBManager : MonoBehaviour
{
	private static FBManager _instance;
	
	void Awake()
	{
		// The first instance survives scene loads; a later copy's GameObject is destroyed.
		if(_instance != null && _instance != this){
			Destroy(this.gameObject);
			return;
		} else {
			_instance = this;
		}
		DontDestroyOnLoad(gameObject);
	}
	
	public static FBManager Instance{
		get { return _instance; }
	}
	
	public void CallFBInit(){
		FB.Init(OnInitComplete);
	}
	
	void OnInitComplete(){
		Debug.Log("FB.Init completed, logged in: " + FB.IsLoggedIn);
	}
	
	public void CallFBLogin(){
		FB.Login("publish_actions", OnLoginComplete);
	}
	
	void OnLoginComplete(FBResult result){
		Debug.Log("FB.Login completed, logged in: " + FB.IsLoggedIn);
	}
	
	public void CallFBFeed(string caption){
		FB.Feed(caption);
	}
}
