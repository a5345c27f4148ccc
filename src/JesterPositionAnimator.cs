/*
 * Moves the jester between waypoints. StartAnimation records a departure pose, which is wherever
 * he stands now, and the target waypoint's pose. Update then eases position and rotation between
 * the two over the departure waypoint's animationLength. Progress runs from 0 to 1: 1 means at
 * rest, and reaching it plays the arrival waypoint's animation. TeleportToWaypoint skips the
 * travel. Both read waypoints under waypointParentGameobject and drive the body animation through
 * JesterAnimationController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The Jester Position Animator animates jester's prefab between waypoints according to AnimationWaypoint's settings. 
/// </summary>
public class JesterPositionAnimator : MonoBehaviour
{
    /// <summary>
    /// Waypoints are stored in the order GetComponentsInChildren returns them, so indices follow
    /// the hierarchy order under the parent object.
    /// </summary>
    private List<GameObject> allWayPoints;
    public GameObject waypointParentGameobject;
    private int currentWaypointIndex;
    public static JesterPositionAnimator instance;

	private IEnumerator RunningAnimationCoRoutine;
	private IEnumerator SecondRunningAnimationCoRoutine;

    Vector3 departurePos, arrivalPos;
    Quaternion departureRot, arrivalRot;
    /// <summary>
    /// A progress of 1 means no travel is under way. Update does nothing until StartAnimation
    /// resets it to 0.
    /// </summary>
    float progress;
    float animationDuration;
    int depthOfSmoothStep;
    JesterAnimationIndex arrivalAnimation;
	public float GlobalStartDelay = 1.0f; 

    void Start()
    {
        instance = this;
        if (!waypointParentGameobject)
        {
                  Debug.LogError("No jester animation waypoint parent game object assigned");
        }
        AnimationWaypoint[] waypoints = waypointParentGameobject.GetComponentsInChildren<AnimationWaypoint>();
        allWayPoints = waypoints.Select(waypoint => waypoint.gameObject).ToList();
		
		// This line needs JesterAnimationController.instance, which is set in that controller's
		// Awake.
		JesterAnimationController.instance.SetAnimationInteger (JesterAnimationIndex.FloatAnimation);
        progress = 1.0f;
    }

    void Update()
    {
        if (progress >= 1.0f)
        {
            return;
        }

		bool animationIsRunning = progress < 1f;

		// Clamp01 stops progress at exactly 1 on the last frame. For example, a 2 s move advances
		// 0.25 per 0.5 s frame.
		progress = Mathf.Clamp01(progress + Time.deltaTime / animationDuration);
        float t = EvbeDex.Interpolation.EaseInEaseOut(progress, depthOfSmoothStep);
        transform.position = Vector3.Lerp(departurePos, arrivalPos, t);
        
        transform.rotation = Quaternion.Lerp(departureRot, arrivalRot, t);

		// The arrival animation is set only on the frame where progress reaches 1. After that,
		// Update returns early.
		bool animationJustCompleted = animationIsRunning && progress >= 1f;
		if (animationJustCompleted)
        {
            JesterAnimationController.instance.SetAnimationInteger(arrivalAnimation);
        }
    }

    public void StartAnimation(int waypointIndex)
    {
		// waypointIndex names the arrival waypoint, and the one before it supplies the departure
		// settings. StartAnimation(3) departs with waypoint 2's settings toward waypoint 3 and
		// leaves currentWaypointIndex at 3, so repeating the call does nothing.
		if (waypointIndex == currentWaypointIndex)
			return;

        currentWaypointIndex = waypointIndex - 1;
        GameObject departureWaypoint = allWayPoints[currentWaypointIndex];
        GameObject arrivalWayPoint = allWayPoints[currentWaypointIndex + 1];

        // The departure is the jester's actual pose, not the departure waypoint's. A move started
        // mid-travel therefore begins where he is, without a jump.
        departurePos = transform.position;
        departureRot = transform.rotation;

        arrivalPos = arrivalWayPoint.transform.position;
        arrivalRot = arrivalWayPoint.transform.rotation;

        AnimationWaypoint pointInfo = departureWaypoint.GetComponent<AnimationWaypoint>();

		JesterAnimationIndex dueAnimation;
		// This is checked before progress is reset below. If a move is still under way,
		// JumpFromDeck plays instead of the departure waypoint's animation. A progress of exactly
		// 0 counts as not running.
		if (AnimationIsRunning ())
			dueAnimation = JesterAnimationIndex.JumpFromDeck;
		else
			dueAnimation = pointInfo.fromWPAnimationIndex;

        JesterAnimationController.instance.SetAnimationInteger(dueAnimation);

        depthOfSmoothStep = pointInfo.smoothStep;

        animationDuration = pointInfo.animationLength;

        progress = 0;
         
        AnimationWaypoint arrivalPointInfo = arrivalWayPoint.GetComponent<AnimationWaypoint>();
        arrivalAnimation = arrivalPointInfo.atWPAnimationIndex;

        currentWaypointIndex++;

		// A Winning animation at either end cancels any queued animation, so a pending delayed
		// change, such as the return to idle, cannot override it.
		if (dueAnimation == JesterAnimationIndex.Winning || 
			arrivalAnimation == JesterAnimationIndex.Winning) 
		{
			JesterAnimationController.instance.CancelQueueingAnimation();
		}
    }

	bool AnimationIsRunning() { return progress < 1 && progress > 0; }

    /// <summary>
    /// Sets the pose at once and sets progress to 1, so Update stops any interpolation. The
    /// waypoint's arrival animation plays immediately.
    /// </summary>
    public void TeleportToWaypoint(int waypointIndex) // First used for Win-animation
    {
        Debug.Log("want to teleport");
        GameObject arrivalWayPoint = allWayPoints[waypointIndex];
        currentWaypointIndex = waypointIndex;
        transform.position = arrivalWayPoint.transform.position;
        transform.rotation = arrivalWayPoint.transform.rotation;
        progress = 1.0f;

        AnimationWaypoint arrivalPointInfo = arrivalWayPoint.GetComponent<AnimationWaypoint>();
        JesterAnimationController.instance.SetAnimationInteger(arrivalPointInfo.atWPAnimationIndex);
    }

}
