using UnityEngine;

/// <summary>
/// Forwards a child piece's hits to the parent block, ignoring hits between pieces of the same
/// block.
/// </summary>
public class TutorialBlockCompoundCollider : MonoBehaviour {
	void OnCollisionEnter2D(Collision2D col) {
                if (transform.parent != col.transform.parent) // if this colliding with his sibling, do nothing
                        transform.parent.gameObject.GetComponent<TutorialBlock>().BlockCollision(col);
        }
}
