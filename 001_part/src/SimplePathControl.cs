/*
 * Mouse control for a CameraPathBezierAnimator on the same object: left click toggles pause and
 * play, right click restarts from the beginning.
 */
using UnityEngine;

public class SimplePathControl : MonoBehaviour {

    CameraPathBezierAnimator animator;

	// Use this for initialization
	void Start () {
        animator = GetComponent<CameraPathBezierAnimator>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonUp(0))
        {
            if (animator.isPlaying)
            {
                animator.Pause();
            }
            else
            {
                animator.Play();
            }
        }

        if (Input.GetMouseButtonUp(1))
        {
            // Seeking to 0 rewinds; a paused animator also needs Play to move.
            animator.Seek(0.0f);
            if (animator.isPlaying == false)
            {
                animator.Play();
            }
        }
	}
}
