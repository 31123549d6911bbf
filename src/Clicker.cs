using UnityEngine;

public class Clicker : MonoBehaviour
{
	public AudioSource click; // Normal button press
	public AudioSource start; // Game start button press
	
	public AudioClip cancelClick;	// 'Cancel'

	private static Clicker _instance = null;
	public static Clicker Instance 
	{
		get
		{
			return _instance;
		}
	}
	
	void Awake () 
	{
	    // A duplicate, for example from a reloaded scene, destroys its whole GameObject and
	    // returns before claiming Instance.
	    if (_instance != null && _instance != this) {
	    	Destroy(this.gameObject);
			return;
	    }
		
		_instance = this;
	    DontDestroyOnLoad(this.gameObject);
	}
	
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void Click()
	{
		click.Play();
	}
	
	public void CancelClick()
	{
		// PlayOneShot keeps the click clip assigned and lets the cancel sound overlap it.
		click.PlayOneShot(cancelClick);
	}
	
	public void StartGameSound()
	{
		start.Play();
	}
}
