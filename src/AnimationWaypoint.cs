/*
 * Per-waypoint settings read by JesterPositionAnimator: the animation on arrival, the animation on
 * departure, the travel time and the easing depth.
 */
using UnityEngine;

public class AnimationWaypoint : MonoBehaviour {

    public JesterAnimationIndex atWPAnimationIndex;
    public JesterAnimationIndex fromWPAnimationIndex;
    public float animationLength = 2.0f;
    public int smoothStep = 1;
}
