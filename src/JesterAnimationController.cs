/*
 * Single point of control for the jester's Animator. It writes the chosen index to the
 * "JesterAnimation" integer parameter and remembers it, so other scripts can query the current
 * state. A delayed change keeps one pending index, and the coroutine applies whatever is pending
 * when its delay ends, so a later request or a cancel replaces it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This script updates, sets, resets jesters animation.
/// </summary>

public class JesterAnimationController : MonoBehaviour {
    public static JesterAnimationController instance;
    private JesterAnimationIndex currentAnimation;
    private JesterAnimationIndex queuedAnimation;
    private Animator animator;

	// Use this for initialization
	void Awake ()
    {
        // Other scripts reach the controller through this static field. It is set in Awake, which
        // runs before any Start, so their Start methods can use it.
        instance = this;
        animator = GetComponentInChildren<Animator>();
	}

    /// <summary>
    /// This method changes jesters animation to whatever index you assign it disregarding it's current animation.
    /// </summary>
    /// <param name="index"></param>
    public void SetAnimationInteger(JesterAnimationIndex index) {
        currentAnimation = index;
        animator.SetInteger("JesterAnimation", (int)index);
    }

    public JesterAnimationIndex CurrentAnimationIndex(){
        return currentAnimation;
    }

	public void SetAnimationWithDelay(JesterAnimationIndex index, float secondsForDelay)
	{
		queuedAnimation = index;
		StartCoroutine(SetQueuedAnimation(secondsForDelay));
	}

	public void CancelQueueingAnimation()
	{
		queuedAnimation = JesterAnimationIndex.NullAnimation; 
	}

	IEnumerator SetQueuedAnimation(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Cancelling does not stop this coroutine. It only sets NullAnimation, so the wait ends
		// with no change.
		bool queuedAnimationShouldBeImplemented = queuedAnimation != JesterAnimationIndex.NullAnimation;
		if (queuedAnimationShouldBeImplemented)
		{
			SetAnimationInteger(queuedAnimation);
		}
	}
	
}
