/*
 * Drives the runner character. Each physics step it holds it at x = -16, detects ground with a
 * linecast against the Block layer, feeds the Animator and calls Jump while the Jump button is
 * held. Jump either starts a jump from the ground or, while airborne, adds upward velocity for up
 * to jumpHoldTime. It notifies BlockManager at takeoff, apex and landing. Die ends a run once: it
 * stops both touch handlers, saves coins and the high score, and starts the block explosion.
 * Trigger contacts collect coins, or kill the player on hazards and the bound.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Player Character. Controls jump functionality. Contains references to Animator and collision keys.
/// </summary>

public class PlayerCharacter : MonoBehaviour {
	
	private Rigidbody2D _rigidbody;
	
	public bool alive = true;
	public bool godMode;
	
	public float jumpForce = 500f;
	public float jumpHoldTime = 1.0f;
	public bool _grounded;
	public bool _jumping;
	private bool _jumpPeaked;
	private Animator _anim;
	public Transform groundCheck;
	private float _jumpHoldTimer;

	public GameObject coinPickupText;
	private Coroutine _coinTextRoutine;

	public AudioClip jumpClip;
	public AudioClip groundedClip;

	public AudioSource jumpSound;
	public AudioSource coinSound;
	public AudioSource dieSound;

	private RaycastHit2D hit;
	
	void Start () {
		_rigidbody = GetComponent<Rigidbody2D>();
		_anim = GetComponentInChildren<Animator>();
		Time.timeScale = 1.0f;
		QualitySettings.vSyncCount = 1;

		float aspectRatio = (float)Screen.width / Screen.height;

		Camera skyboxCam = null;
		if (GameObject.Find("SkyboxCam") != null) {
			skyboxCam = GameObject.Find("SkyboxCam").GetComponent<Camera>();
		}

		//Set FOV
		if (aspectRatio < 1.34f) {
			Camera.main.fieldOfView += 10;
			if (skyboxCam != null) {
				skyboxCam.orthographicSize = 9.7f;
			}
		} else if (aspectRatio < 1.55f) {
			Camera.main.fieldOfView += 7;
			if (skyboxCam != null) {
				skyboxCam.orthographicSize = 9.0f;
			}
		}

		if (godMode) {
			_rigidbody.gravityScale = 0;
		}
	}
	
	void FixedUpdate () {
		//Testing
		if (godMode) {
			this.transform.position = new Vector2(-15, 10);
		}
		if (!alive) {
			return;
		}
		
		// The first step with downward velocity marks the apex, once per jump, and tells
		// BlockManager to start slowing.
		if (_jumping && !_jumpPeaked) {
			if (_rigidbody.velocity.y < 0) {
				BlockManager.Instance.speedDecreasing = true;
				_jumpPeaked = true;
			}
		}
		
		// The ground test runs from half a unit left of the body to groundCheck and hits only
		// Block-layer colliders.
		_grounded = Physics2D.Linecast(transform.position - Vector3.right * 0.5f, groundCheck.position, 1 << LayerMask.NameToLayer("Block"));

		// While falling, GroundDist is the height above the nearest block straight below, or 0 if
		// none is hit.
		if (_rigidbody.velocity.y < 0) {
			hit = Physics2D.Raycast(transform.position, -Vector2.up, Mathf.Infinity, 1 << LayerMask.NameToLayer("Block"));
			if (hit) {
				_anim.SetFloat("GroundDist", transform.position.y - hit.point.y);
			} else {
				_anim.SetFloat("GroundDist", 0.0f);
			}
		}
		
		// Landing ends the jump and switches off the speed boost that Jump turned on.
		if (_jumping && _grounded) {
			_jumping = false;
			BlockManager.Instance.InstantJumpSpeedBoostOff();
		}
		
		_anim.SetBool("Grounded", _grounded);
		_anim.SetFloat("XSpeed", -BlockManager.Instance.globalVelocity);
		_anim.SetFloat("YSpeed", _rigidbody.velocity.y);

		//Also works when doing touchscreen input:
		if (Input.GetButton("Jump")) {
			Jump ();
		}
		// x is forced back to -16 after every step, so forces and collisions only change y.
		this.transform.position = new Vector2(-16, this.transform.position.y);
	}

	/// <summary>
	/// Raises the Animator bool until at least the next frame, so its transition can fire, then
	/// lowers it.
	/// </summary>
	IEnumerator PlayAnimOneShot(string a) {
		_anim.SetBool(a, true);
		yield return new WaitForSeconds(0);
		_anim.SetBool(a, false);
	}
	
	public void Jump() {
		// A new jump needs ground, no jump in progress and a living player; holding while airborne
		// in the same jump extends it instead.
		if (!_jumping && _grounded && alive) {
			_rigidbody.AddForce(Vector2.up * jumpForce);
			StartCoroutine(PlayAnimOneShot("Jump"));
			_jumping = true;
			_jumpPeaked = false; 	
			_jumpHoldTimer = 0;
			
			jumpSound.clip = jumpClip;
			jumpSound.Play();

			BlockManager.Instance.JumpSpeedBoostOn();
		} else if (_jumping && !_grounded) {
			_jumpHoldTimer += Time.deltaTime;
			if (_jumpHoldTimer < jumpHoldTime) {
				// Both callers shown run in FixedUpdate, so deltaTime is the fixed step. With 0.02
				// s steps, each step adds 1.0 unit/s, for up to 50 held steps with jumpHoldTime =
				// 1.
				_rigidbody.velocity += Vector2.up * 50 * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Kill the player.
	/// </summary>
	/// <param name="explodeTarget">Which blocks to explode.</param>
	public void Die(int explodeTarget) {
		// The guard makes repeated calls from several colliders in the same fall do nothing after
		// the first.
		if (!alive) {
			return;
		}

		GameObject.Find("PlayerParticleTrail").SetActive(false);

		_anim.enabled = false;
		
		BlockManager.Instance.gameOver = true;
		dieSound.Play();
		alive = false;
		
		_rigidbody.fixedAngle = false;
		// Frees rotation and applies a random integer spin of 1 to 19 degrees per second.
		_rigidbody.angularVelocity = Random.Range(1, 20);
		
		// Both input handlers check these flags before reading touches, so input stops at death.
		TouchInput.Instance.paused = true;
		TouchInput.Instance.died = true;
		GestureInput.Instance.paused = true;
		GestureInput.Instance.died = true;

		PlayerPrefs.SetInt("Coins", BlockManager.Instance.coins);

		BlockManager.Instance.UpdateHighScore();
		PlayerPrefs.Save();
		
		StartCoroutine(BlockManager.Instance.ExplodeBlocks(explodeTarget));
	}
	
	void OnCollisionEnter2D(Collision2D col) {
		//sound
		jumpSound.clip = groundedClip;
		jumpSound.Play();
	}
	
	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag == "Coin") {
			int val = col.gameObject.GetComponent<Coin>().value;
			BlockManager.Instance.coinsCollectedThisRound += val;
			BlockManager.Instance.coins += val;

			// Both totals are capped at 9999 after the value is added.
			if (BlockManager.Instance.coins > 9999) {
				BlockManager.Instance.coins = 9999;
			}
			if (BlockManager.Instance.coinsCollectedThisRound > 9999) {
				BlockManager.Instance.coinsCollectedThisRound = 9999;
			}

			BlockManager.Instance.ReturnCoin(col.gameObject);
			coinSound.Play();

			Vector3 textPos = this.transform.position + 2 * Vector3.up;
			coinPickupText.transform.position = textPos;
			// Stopping a running popup routine lets a quick second pickup restart the text instead
			// of overlapping it.
			if (_coinTextRoutine != null) StopCoroutine(_coinTextRoutine);
			_coinTextRoutine = StartCoroutine(coinPickupText.GetComponent<CoinPickupText>().ShowText(val));
			

		} else if (col.gameObject.tag == "Hazard") {
			Die(1);
		}

		// Checked apart from the tags, so an object named Bound kills whatever its tag is; the
		// guard in Die absorbs a second call.
		if (col.gameObject.name == "Bound") {
			Die(1);
			print("SHIT SON YOU DEAD");
		}
	}
}
