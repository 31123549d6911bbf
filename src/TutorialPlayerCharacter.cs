/*
 * Drives the tutorial's runner, which is held at x -15 while it is alive. FixedUpdate checks for
 * ground, feeds the animator and calls Jump while the button is held. Trigger hits show
 * TutorialGuide text, collect coins or kill the player. BlockInstructions freezes the run and sets
 * controlsDone, and PlayerControlsDone resumes it once the four gesture flags, which this class
 * never sets, are also true. Die saves a checkpoint, and EndTutorial saves completion and loads
 * StageSelect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialPlayerCharacter : MonoBehaviour {

    public bool godMode;

    Rigidbody2D _rigidbody;
    public bool _grounded = false;
    public bool _jumping = false;
    public Transform groundCheck;
    public float jumpForce = 500f;
    float jumpHoldTimer = 0;
    public float jumpHoldTime = 1f;
    bool _jumpPeaked = false;

    Animator _anim;
    public bool alive = true;

    public GameObject coinPickupText;
    Coroutine _coinTextRoutine;

    public AudioClip jumpClip;
    public AudioClip groundedClip;

    public AudioSource jumpSound;
    public AudioSource coinSound;
    public AudioSource dieSound;

    RaycastHit2D hit;

    TutorialGuide _guide;

    /// <summary>
    /// Centred quit button a quarter of the screen width wide and half that tall, using integer
    /// division: at 1920x1080 it is 480x240 at (720, 420).
    /// </summary>
    private LTRect pauseRect = new LTRect(Screen.width / 2 - Screen.width / 8, Screen.height / 2 - Screen.width / 16, 
                                                Screen.width / 4, Screen.width / 8);
    public GUIStyle pauseBackground;
    public GUIStyle quitButton;
    public GUIStyle pauseButton;

    public bool paused;

    public bool controlsDone;
    public bool blockmaster;

    public bool movedUp;
    public bool movedDown;
    public bool rotated;
    public bool slammed;

    void Start()
    {
        quitButton.fontSize = Screen.width / 20;
        _guide = GameObject.Find("Guide").GetComponent<TutorialGuide>();
        _rigidbody = GetComponent<Rigidbody2D>();
        _anim = GetComponentInChildren<Animator>();
        Time.timeScale = 1;

        QualitySettings.vSyncCount = 1;

        float aRatio = (float)Screen.width / Screen.height;

        Camera skyboxCam = null;

        if (GameObject.Find("SkyboxCam") != null)
        {
            skyboxCam = GameObject.Find("SkyboxCam").GetComponent<Camera>();
        }

        // Narrower screens see more: below 1.34 (4:3) the field of view grows by 11 and the skybox
        // size becomes 9.7; below 1.55 (such as 3:2) they become +7 and 9.
        if (aRatio < 1.34f)
        {
            Camera.main.fieldOfView += 11;

            if (skyboxCam != null)
            {
                skyboxCam.orthographicSize = 9.7f;
            }
        }
        else if (aRatio < 1.55f)
        {
            Camera.main.fieldOfView += 7;

            if (skyboxCam != null)
            {
                skyboxCam.orthographicSize = 9f;
            }
        }

        if (godMode)
        {
            _rigidbody.gravityScale = 0;
        }
    }

    public void PlayerControlsDone()
    {
        // blockmaster makes this run once; it undoes the freeze of BlockInstructions by
        // re-enabling jumping, block movement and the running pose.
        if (!blockmaster)
        {
            blockmaster = true;

            _guide.DrawText("BUILD A BRIDGE WITH THE BLOCKS TO RUN AS FAR AS YOU CAN!", false);
            _guide.GestureFocus(false);

            TutorialGestureInput.Instance.jumpDisabled = false;
            TutorialBlockManager.Instance.stopMoving = false;
            _anim.SetBool("Idle", false);
            TutorialBlockManager.Instance.ControlsDone();
        }
    }

    bool _complete = false;

	void FixedUpdate()
	{
        // controlsDone is set only when BlockInstructions has shown all three instructions.
        if (!blockmaster && controlsDone && movedUp && movedDown && rotated && slammed)
        {
            PlayerControlsDone();
        }

        if (godMode)
        {
            transform.position = new Vector2(-15, 10);
        }

        // After death nothing below runs, so the x pin is lifted and the body can tumble freely.
        if (!alive)
        {
            return;
        }

        

        // Marks the peak once per jump, when vertical velocity first turns negative, and tells the
        // block manager to start slowing.
        if (_jumping && !_jumpPeaked)
        {
            if (_rigidbody.velocity.y < 0)
            {
                TutorialBlockManager.Instance.speedDecreasing = true;
                _jumpPeaked = true;
            }
        }
        // Ground counts only on the Block layer, tested along a line from half a unit left of the
        // player to groundCheck.
        _grounded = Physics2D.Linecast(transform.position - Vector3.right * 0.5f, groundCheck.position, 1 << LayerMask.NameToLayer("Block"));

        // While falling, GroundDist is the height above the nearest block straight below, or 0 if
        // there is none.
        if (_rigidbody.velocity.y < 0)
        {
            hit = Physics2D.Raycast(transform.position, -Vector2.up, Mathf.Infinity, 1 << LayerMask.NameToLayer("Block"));
            if (hit)
            {
                _anim.SetFloat("GroundDist", transform.position.y - hit.point.y);
            }
            else
            {
                _anim.SetFloat("GroundDist", 0);
            }
        }

        // Landing ends the jump and switches the speed boost off at once.
        if (_jumping && _grounded)
        {
            _jumping = false;
            TutorialBlockManager.Instance.InstantJumpSpeedBoostOff();
        }

        _anim.SetBool("Grounded", _grounded);
        _anim.SetFloat("XSpeed", -TutorialBlockManager.Instance.globalVelocity);
        _anim.SetFloat("YSpeed", _rigidbody.velocity.y);
        if (Input.GetButton("Jump"))
        {
            Jump();
        }

        // Pins x at -15 and z at 0.5 every step, so physics only changes the player's height.
        transform.position = new Vector3(-15, transform.position.y, 0.5f);
	}

    /// <summary>
    /// WaitForSeconds(0) still resumes on a later frame, so the bool stays true for at least one
    /// frame, long enough for the animator to see it.
    /// </summary>
    IEnumerator PlayAnimOneShot(string a)
    {
        _anim.SetBool(a, true);
        yield return new WaitForSeconds(0.0f);
        _anim.SetBool(a, false);
    }

    public void Jump()
    {


        // A new jump needs ground, no jump in progress and a live player; it resets the hold timer
        // and peak flag for the coming airborne phase.
        if (!_jumping && _grounded && alive)
        {
            _rigidbody.AddForce(Vector2.up * jumpForce);
            StartCoroutine(PlayAnimOneShot("Jump"));
            _jumping = true;
            _jumpPeaked = false;
            jumpHoldTimer = 0;
            jumpSound.clip = jumpClip;
            jumpSound.Play();
            TutorialBlockManager.Instance.JumpSpeedBoostOn();
        }
        else if (_jumping && !_grounded)
        {
            // Holding adds 50 * deltaTime of upward velocity per call for up to jumpHoldTime
            // seconds: with a 0.02 s step that is 1 per step, 50 at most over 1 s.
            jumpHoldTimer += Time.deltaTime;
            if (jumpHoldTimer < jumpHoldTime)
            {
                _rigidbody.velocity += Vector2.up * 50 * Time.deltaTime;
            }
        }
    }

    public void Die(int explodeTarget)
    {
        // Runs once per life and never after the finish, since EndTutorial sets _complete.
        if (_complete || !alive)
        {
            return;
        }

        _guide.GestureFocus(false);

        alive = false;

        GameObject.Find("PlayerParticleTrail").SetActive(false);

        string msg = "WHOOPS!";
        // Values 0 to 3 each match a case below, so the initial WHOOPS! is always overwritten.
        int val = Random.Range(0, 4);
        if (val == 0)
        {
            msg = "OUCH!";
        }
        else if (val == 1)
        {
            msg = "OW!";
        }
        else if (val == 2)
        {
            msg = "OH DEAR!";
        }
        else if (val == 3)
        {
            msg = "WHOOPS!";
        }

        GameObject.Find("Guide").GetComponent<TutorialGuide>().DrawText(msg, true);

        _anim.enabled = false;
        jumpSound.enabled = false;
        if (!dieSound.isPlaying)
        {
            dieSound.Play();
        }
        alive = false;
        _rigidbody.fixedAngle = false;
        _rigidbody.angularVelocity = Random.Range(1, 20);
        TutorialGestureInput.Instance.paused = true;
        TutorialGestureInput.Instance.died = true;

        GameObject startingBlocks = GameObject.Find("StartingBlocks");
        // The checkpoint is 8 units right of StartingBlocks, never left of -51, then truncated to
        // an int: x -70 gives -51, and x -40.5 gives -32.
        float checkpointx = Mathf.Max(startingBlocks.transform.position.x + 8, -51);

        PlayerPrefs.SetInt("TutorialCheckpointX", (int)checkpointx);
        print("checkpoint " + checkpointx);
        PlayerPrefs.Save();

        StartCoroutine(TutorialBlockManager.Instance.ExplodeBlocks(explodeTarget));
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        jumpSound.clip = groundedClip;
        jumpSound.Play();
    }

    IEnumerator EndTutorial()
    {
        // Set first so hazards touched during the outro no longer kill the player.
        _complete = true;
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 1);
        PlayerPrefs.SetInt("CompletedTutorial", 1);
        PlayerPrefs.Save();

        GameObject.Find("PlayerParticleTrail").SetActive(false);

        _guide.DrawText("CONGRATULATIONS YOU'VE COMPLETED THE TUTORIAL!", true);
        Clicker.Instance.StartGameSound();
        TutorialGestureInput.Instance.enabled = false;
        TutorialBlockManager.Instance.EndBlocks();

        // Stops the run after 0.5 s, shows the second message 2 s later, then fades and wipes
        // after 1.5 s and loads the scene about 0.65 s after that.
        yield return new WaitForSeconds(0.5f);

        TutorialBlockManager.Instance.stopMoving = true;
        TutorialBlockManager.Instance.tutorialEnded = true;
        _anim.SetBool("Idle", true);

        yield return new WaitForSeconds(2f);

        _guide.DrawText("YOUR TRUE ADVENTURE BEGINS NOW!", true);

        yield return new WaitForSeconds(1.5f);

        _guide.FadeText();

        StartCoroutine(GameObject.Find("INTROWIPE").GetComponent<IntroWipe>().MainMenuWipe());
        yield return new WaitForSeconds(0.15f);

        yield return new WaitForSeconds(0.5f);

        Application.LoadLevel("StageSelect");
    }

    IEnumerator BlockInstructions()
    {
        // Freezes jumping, block movement and the run, then shows three instructions a second
        // apart.
        TutorialGestureInput.Instance.jumpDisabled = true;
        TutorialBlockManager.Instance.stopMoving = true;
        _anim.SetBool("Idle", true);

        yield return new WaitForSeconds(0.5f);

        _guide.DrawText("DRAG UP AND DOWN TO MOVE THE BLOCK", false);

        yield return new WaitForSeconds(1f);

        _guide.DrawText("TAP TO ROTATE BLOCK", false);

        yield return new WaitForSeconds(1f);

        _guide.DrawText("SWIPE TO SLAM BLOCK", false);

        controlsDone = true;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "TutTrigger")
        {
            // Each consumed trigger is renamed done, loses its collider and is moved to y -100 so
            // it cannot fire again; a blockactivate trigger met while TutorialBlocksReady is 1 is
            // left in place.
            if (col.gameObject.name == "blockactivate")
            {
                if (PlayerPrefs.GetInt("TutorialBlocksReady") != 1)
                {
                    StartCoroutine(BlockInstructions());
                    col.gameObject.name = "done";
                    col.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    col.gameObject.transform.position = Vector3.down * 100;
                }
            }
            else if (col.gameObject.name == "finish")
            {
                StartCoroutine(EndTutorial());
                col.gameObject.name = "done";
                col.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                col.gameObject.transform.position = Vector3.down * 100;
            }
            else
            {
                // Any other tutorial trigger shows its own object name as the guide's text.
                _guide.DrawText(col.gameObject.name, false);
                col.gameObject.name = "done";
                col.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                col.gameObject.transform.position = Vector3.down * 100;
            }
        }
        if (col.gameObject.tag == "Coin")
        {
            col.gameObject.transform.position = Vector3.down * 100;
            coinSound.Play();
            coinPickupText.transform.position = transform.position + 2 * Vector3.up;
            // Stops the previous label routine so a quick second coin restarts the text instead of
            // two routines fading the same label.
            if (_coinTextRoutine != null) StopCoroutine(_coinTextRoutine);
            _coinTextRoutine = StartCoroutine(coinPickupText.GetComponent<CoinPickupText>().ShowText(1));
        }
        else if (col.gameObject.tag == "Hazard")
        {
            Die(1);
        }
        if (col.gameObject.name == "Bound")
        {
            Die(1);
        }
    }

    void OnGUI()
    {
        if (paused)
        {
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, pauseBackground);
            if (GUI.Button(pauseRect.rect, string.Empty, quitButton))
            {
                Application.LoadLevel("MainMenu");
                Clicker.Instance.Click();
            }
        }
        // Top-left square button, one eighteenth of the screen width per side, toggles paused and
        // stops or resumes time.
        if (GUI.Button(new Rect(0, 0, Screen.width / 18, Screen.width / 18), string.Empty, pauseButton))
        {
            if (!paused)
            {
                paused = true;
                Time.timeScale = 0f;
                Clicker.Instance.Click();
            }
            else
            {
                paused = false;
                Time.timeScale = 1f;
                Clicker.Instance.Click();
            }
        }
    }
}
