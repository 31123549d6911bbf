/*
 * Forwards a child collider's hits to its parent Block, ignoring contacts between siblings.
 */
using UnityEngine;

public class BlockCompoundCollider : MonoBehaviour
{
    private Block myParent;

    private void Start ()
    {
        myParent = transform.parent.gameObject.GetComponent<Block>();
    }

    private void OnCollisionEnter2D (Collision2D col)
    {
	    if(transform.parent != col.transform.parent)
	    {
		    myParent.BlockCollision(col);
	    }
    }
}
