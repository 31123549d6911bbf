/*
 * Moves one tetromino-style piece through a sideways lane game. Update adds the shared static
 * velocity to x and pins y to _fixedY each frame. While the piece is controllable it reads arrow
 * keys to change lane, rotate or slam. InitialiseActiveBlock places a piece and, after a short
 * ease-in, marks it controllable and in use. The first collision ends control and asks
 * BlockManager to spawn the next piece, and ResetBlock clears the flags and colliders before the
 * piece is reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour
{
    public enum BlockType
    {
        I, L, J, S, Z, T, O, Starting
    }

    public BlockType type;
    public bool inUse = false;
    public bool controllable = false;
    private Rigidbody2D _rigidbody;
    /// <summary>
    /// Static, so one value moves every block. Update adds velocity times deltaTime to x each
    /// frame.
    /// </summary>
    public static float velocity = 0;
    /// <summary>
    /// Lane height. Update rewrites y to this every frame, so MoveBlockUp and MoveBlockDown change
    /// height only through this field.
    /// </summary>
    public float _fixedY;
    public float _fixedX;
    public bool slamming = false;
    public bool inFailZone = false;
    public int usedCount = 0;
    public GameObject[] colliders;

    /// <summary>
    /// A block not in use starts disabled, so its Update does not run.
    /// </summary>
    private void Awake ()
    {
        _rigidbody = this.GetComponent<Rigidbody2D>();
        _fixedY = transform.position.y;

        if(inUse == false){
            this.enabled = false;
        }
    }

    public void RandomStartRotation ()
    {
	    // The integer form of Random.Range excludes its maximum, so r is 0 to 3, one of four
	    // quarter turns.
	    int r = Random.Range(0,4);
	    switch(r){
		case 0:
			// Do Nothing
			break;
		case 1:
			this.gameObject.transform.rotation = Quaternion.Euler(0f,0f,90f);
			break;
		case 2:
			this.gameObject.transform.rotation = Quaternion.Euler(0f,0f,180f);
			
			if(this.type == BlockType.I)
			{
				BlockManager.Instance.guideLineIBlockSpecialCase = true;
			}
			
			break;
		case 3:
			this.gameObject.transform.rotation = Quaternion.Euler(0f,0f,270f);
			break;
	    }
    }

    private void Update ()
    {
        if(inUse == false) return;

        // When we reach off-screen, return...
        if(this.transform.position.x <= -24f)
        {
	        // Starting blocks are parked far off-screen and stopped instead of being handed back
	        // to BlockManager.
	        if(this.type == BlockType.Starting)
	        {
		        transform.position = new Vector2(-50f, -50f);
		        _rigidbody.velocity = Vector2.zero;
		        return;
	        }
			else
			{
				BlockManager.Instance.ReturnBlock(this.gameObject);

				// The next spawn is requested here only if this piece was still the active,
				// controllable one. A piece that already landed made that request in
				// BlockCollision.
				if(this.controllable && BlockManager.Instance.activeBlock == this.gameObject)
				{
					BlockManager.Instance.ReadyToSpawnBlock();
				}
			}
        }

        // Otherwise, let it travel
        if(inUse)
        {
            transform.position = new Vector2(transform.position.x + (Time.deltaTime * velocity), _fixedY);

            if(controllable)
            {
                if(this.type == BlockType.I)
                {
	                // The 0.5 degree tolerance absorbs float drift left by the rotation tween.
	                if(Mathf.Abs(this.transform.rotation.eulerAngles.z - 180f) < 0.5f)
	                {
		                BlockManager.Instance.guideLineIBlockSpecialCase = true;
	                }
                }

				if(Input.GetKeyDown("up"))
				{
					MoveBlockUp();
				}
				else if(Input.GetKeyDown("down"))
				{
					MoveBlockDown();
				}
				
				if(Input.GetKeyDown("left"))
				{
					SlamBlock();
				}
				
				if(Input.GetKeyDown("right"))
				{
					RotateBlock();
				}

				// Pinning x to _fixedX undoes the drift from the velocity step above, so a steered
				// piece holds still horizontally until slammed.
				if(!slamming)
				{
					this.transform.position = new Vector3(_fixedX, 
														  this.transform.position.y, 
														  this.transform.position.z);
				}
				else
				{
					_rigidbody.velocity = new Vector3(-60f, 0f, 0f);
				}
            }
        }
    }

    public void MoveBlockUp ()
    {
        if(slamming) return;

        // The bound is checked before stepping, so a piece at 10 can still reach 11. MoveBlockDown
        // mirrors this, down to -11.
        if(_fixedY <= 10f)
        {
	        _fixedY++;
	        BlockManager.Instance.PlayActionSound();
        }
        else
        {
	        BlockManager.Instance.PlayInvalidSound();
        }
    }

    public void MoveBlockDown ()
    {
        if(slamming) return;

        if(_fixedY >= -10f)
        {
	        _fixedY--;
	        BlockManager.Instance.PlayActionSound();
        }
        else
		{
	        BlockManager.Instance.PlayInvalidSound();
        }
    }

    public void SlamBlock ()
    {
        slamming = true;
        BlockManager.Instance.PlaySlamSound();
        // Colliders stay off while the piece is steered (ResetBlock disables them), so it can only
        // hit something once slammed.
        EnableColliders(true);
    }

    public void RotateBlock ()
    {
        if(!slamming)
        {
	        // This runs before the tween, so it tests the old angle. A z near 270 turns by -90 to
	        // 180, which is the flagged case.
	        CheckForGuideLineIBlockSpecialCase();

	        // iTween multiplies RotateBy amounts by 360, so -0.25 is a 90 degree clockwise turn
	        // over 0.02 s.
	        iTween.RotateBy(this.gameObject, iTween.Hash ("amount", new Vector3(0,0,-0.25f), "time", 0.02f, "easetype", "linear"));
	        BlockManager.Instance.PlayActionSound();
        }
        else
        {
	        BlockManager.Instance.PlayInvalidSound();
        }
    }

    public void CheckForGuideLineIBlockSpecialCase ()
    {
	    if(BlockManager.Instance.guideLineOn && this.type == BlockType.I)
	    {
		    if(Mathf.Abs(this.transform.rotation.eulerAngles.z - 90f - 180f) < 0.5f)
		    {
			    BlockManager.Instance.guideLineIBlockSpecialCase = true;
			    return ;
		    }
	    }

	    if(BlockManager.Instance.guideLineOn && this.type == BlockType.I)
	    {
		    BlockManager.Instance.guideLineIBlockSpecialCase = false;
	    }
    }

    private void OnCollisionEnter2D (Collision2D col)
    {
        BlockCollision(col);
    }

    public void BlockCollision (Collision2D col)
    {
        // A piece that stops with x above 10 is past the fail line.
        if(transform.position.x > 10) // Is over the line... Game Over
        {
	        BlockManager.Instance.failZoneFree = false;
	        BlockManager.Instance.failZoneBlock = this.gameObject;
	        BlockManager.Instance.ShowFailLine();
        }

        slamming = false;
        // Clearing controllable before requesting a spawn means a second contact, such as one
        // forwarded from a child collider, does not request another.
        if(controllable)
        {
	        controllable = false;
	        BlockManager.Instance.ReadyToSpawnBlock();
	        BlockManager.Instance.PlayBlockHitParticle(col.contacts[0].point);
        }

        controllable = false;

        // Contacts with objects tagged "Player" leave the body non-kinematic and play no hit
        // sound.
        if(col.gameObject.tag != "Player")
        {
	        _rigidbody.isKinematic = true;
	        BlockManager.Instance.PlayHitSound();
        }
    }

    public void EnableColliders (bool on)
    {
        // These three types use one BoxCollider2D on the root object. Other shapes use the child
        // objects listed in colliders.
        if(this.type == BlockType.I || this.type == BlockType.Starting || this.type == BlockType.O)
        {
	        this.GetComponent<BoxCollider2D>().enabled = on;
	        return ;
        }

        foreach(GameObject g in colliders)
        {
	        g.GetComponent<BoxCollider2D>().enabled = on;
        }
    }

    public void ResetBlock ()
    {
        inUse = false;
        controllable = true;
        EnableColliders(false);
        _rigidbody.isKinematic = false;
        _rigidbody.velocity = Vector2.zero;
        slamming = false;
    }

    public IEnumerator InitialiseActiveBlock ()
    {
	    // The lane is centred on height 1. The piece starts 6.5 units right of _fixedX and eases
	    // in over 0.05 s, the same as the wait before control is granted.
	    _fixedY = 1 + Random.Range(-1 * BlockManager.Instance.blockSpawnHeightVariance, BlockManager.Instance.blockSpawnHeightVariance);
        _fixedX = BlockManager.Instance.gameObject.transform.position.x - 6.5f;
        RandomStartRotation();
		
        transform.position = new Vector2(_fixedX + 6.5f, _fixedY);
	    LeanTween.move(this.gameObject, new Vector3(_fixedX,_fixedY,0), 0.05f).setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(0.05f);
        this.controllable = true;
        this.inUse = true;
	usedCount++;
    }

    /// <summary>
    /// Turns the piece into loose debris: gravity on, colliders off, rotation unfrozen, then a
    /// random push with x from -10 to 39 and y from 0 to 39, scaled by 200, plus spin.
    /// </summary>
    public void Explode ()
    {
        this.inUse = false;
        this.controllable = false;
        _rigidbody.mass = 1;
        _rigidbody.gravityScale = 5;
        EnableColliders(false);
        _rigidbody.isKinematic = false;
        _rigidbody.fixedAngle = false;

        int speed = 1;
        _rigidbody.AddForce(new Vector2(Random.Range(-10, 40), Random.Range(0, 40)) * 200 * speed);
        _rigidbody.AddTorque(Random.Range(1000, 2000));
    }
}
