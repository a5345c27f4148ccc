/*
 * Selecting the jester logs a tracking event, plays the wave sound and switches him to the
 * interact animation. It also queues a return to idle sitting after animationLength seconds.
 */
using UnityEngine;

/// <summary>
/// This script checks whether jester is in his idle sitting animation
/// and this script sets a state for generic gaze button
/// which allows to interact with jester.
/// </summary>
public class JesterInteractButton : GazeButton
{
    public float animationLength = 1f;
    //Set state to selectable or non-selectable
    public override bool IsSelectable(GameObject obj)
    {
        // Once the interact animation starts, the current index is no longer idle sitting. The
        // button stays unselectable until the queued idle animation is applied.
        return JesterAnimationController.instance.CurrentAnimationIndex() == JesterAnimationIndex.IdleSittingAnimation;
    }
    //Play Jesters interact animation and return him to idle after animationLength seconds
    public override GazeButton.PostSelectAction OnSelect(GameObject obj)
    {
        EvbeDex.Tracking.Track("nav_jester_interaction").Submit();
        SoundManager.instance.PlayJesterWaveSound();
        JesterAnimationController.instance.SetAnimationInteger(JesterAnimationIndex.InteractAnimation);
        // The return to idle is queued rather than set directly, so a Winning move started by
        // JesterPositionAnimator can cancel it.
        JesterAnimationController.instance.SetAnimationWithDelay(JesterAnimationIndex.IdleSittingAnimation, animationLength);
        return GazeButton.PostSelectAction.WaitForLookAway;
    }

}
