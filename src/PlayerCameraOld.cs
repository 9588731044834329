/*
 * Holds a camera animation frozen at a chosen point: Start and AnimTime play the clip at a
 * normalized time and then set the speed to zero.
 */
using UnityEngine;

public class PlayerCameraOld : MonoBehaviour
{
    Animator animator;
    public Transform target;

    void Start ()
    {
        animator = GetComponent<Animator >();
        animator.Play ("CameraPlayerV", -1, 0.5f);
        animator.speed = 0;
    }

    void Update ()
    {
    }

    public void AnimTime(float animTime) // below 0.64
    {
        animator.Play ("CameraPlayerV", -1, animTime);
        animator.speed = 0;
    }

}
