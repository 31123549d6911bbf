/*
 * Grows the object to unit scale with an elastic ease, then spins it ten degrees per second while
 * tilted -90 on X.
 */
using UnityEngine;

public class RotatingWorld : MonoBehaviour
{
    private float _rotation = 0;

    void Start()
    {
        LeanTween.scale(gameObject, Vector3.one, 1f).setEase(LeanTweenType.easeOutElastic);
    }

    void Update()
    {
        transform.rotation = Quaternion.Euler(new Vector3(-90, _rotation, 0));
        _rotation += 10*Time.deltaTime;
    }
}
