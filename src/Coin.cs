using UnityEngine;

public class Coin : MonoBehaviour 
{
	/// <summary>
	/// Shared by all coins; each InitCoin overwrites it with BlockManager's current globalVelocity.
	/// </summary>
	public static float velocity;
	
	public int value = 1;
	
	private Rigidbody2D _rigidbody;
	
	public bool inUse; // If this coin is curently in use and hasn't been collected yet...
	
	private float _rotation;
	
	public GameObject mesh;
	
	public Material smallCoinMat;
	public Material bigCoinMat;
	
	void Awake ()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(inUse) {
			// Reset coin if offscreen...
			if( transform.position.x <= -20 )
			{
				BlockManager.Instance.ReturnCoin(gameObject);
				_rigidbody.velocity = Vector3.zero;
			}
			
			// Set the velocity to equal the global velocity...
			_rigidbody.velocity = new Vector3(velocity, 0, 0);
			
			// Rotations 
			mesh.transform.rotation = Quaternion.Euler (new Vector3(0, _rotation, 0));
			// Spins at 50 degrees per second.
			_rotation += 50 * Time.deltaTime;
		}
	}		
	
	public void InitCoin ()
	{
		inUse = true;
		velocity = BlockManager.Instance.globalVelocity;
		
		// Value is a 1 in 10 chance.
		if( Random.Range(0,10) == 1) 
		{
			value = 10;
			mesh.renderer.material = bigCoinMat;
		}
		else 
		{
			value = 1;
			mesh.renderer.material = smallCoinMat;
		}
	}	
	
	public void ResetCoin () 
	{
		inUse = false;
	}
}
