/*
 * Shows one card: picks its face from a texture atlas by shifting mesh UVs, and animates the card
 * toward a resting place set by SetRestingPlace, using coroutines that lift, move, bounce or hop
 * it. Each animation brackets itself with OnAnimationStart and OnAnimationFinished, which keep a
 * per-card count and a static count across all cards. While a card animates it sits on the
 * moving-cards layer, and when the static count returns to zero every registered
 * CardViewAnimationListener is told that all cards have stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface CardViewAnimationListener
{
	void AllCardViewsHaveFinishedAnimating();
}

public class CardView : MonoBehaviour
{
	private Card card;
	private Vector3 restingPosition;
	private Quaternion restingRotation;

	[Tooltip("Bounce when dealing")]
	public Vector3 bounceVector = new Vector3(0, -0.007f, 0);
	public float bounceAnimationDuration = 0.1f;
	public Vector3 flipMovement = new Vector3(0f, 0.05f, -0.005f);

	public Card Card { get { return card; } }

	private const int COLUMNS_IN_ATLAS = 8;
	private const int ROWS_IN_ATLAS = 8;

	/// <summary>
	/// Created by the first CardView's Start and shared by all cards, so listeners must be added
	/// after that.
	/// </summary>
	private static List<CardViewAnimationListener> CardViewAnimationListeners = null;

	private int ongoingAnimations = 0;

	public LayerMask movingCardsLayer;
	private int movingCardsLayerNumber;
	private int selectableCardsLayerNumber;

	/// <summary>
	/// Counts animations across all cards; zero means CardsAreBeingAnimated is false.
	/// </summary>
	private static int globalOngoingAnimations = 0;

	public Material[] cardStyles;
	Renderer rend;

	void Awake()
	{
		rend = GetComponent<Renderer>();
	}

	void Start()
	{
		// The layer set in the editor is kept so it can be restored when animations end.
		selectableCardsLayerNumber = gameObject.layer;

		if (!Mathf.IsPowerOfTwo(movingCardsLayer))
		{
			Debug.LogWarning("More than one layer selected as moving cards layer for " + this);
		}
		// Finds the index of the highest set bit in the mask: a mask of 256 shifts eight times to
		// give layer 8.
		movingCardsLayerNumber = 0;
        int v = movingCardsLayer.value;  
        while(( v = v >> 1 ) != 0)  
           ++movingCardsLayerNumber ;

        if (CardViewAnimationListeners == null)
        {
        	CardViewAnimationListeners = new List<CardViewAnimationListener>();
        }
	}

	public void ChangeStyle(int i)
	{
		// Indexes past the end of cardStyles are ignored; both material slots get the same style.
		if (i < cardStyles.Length)
		{
			var mats = rend.sharedMaterials;
			mats[0] = cardStyles[i];
			mats[1] = cardStyles[i];
			rend.sharedMaterials = mats;
		}
	}

	public void SetCard(Card card)
	{
		if (this.card != null) {
			throw new InvalidOperationException("Can only set card once; old card is " + this.card.Id + " new card is " + card.Id);
		}

		this.card = card;
		// Four images per number, one per suit value: suit value 2 with number 3 gives image 10,
		// which is row 1 and column 2, an offset of (0.25, 0.875).
		int imageId = (int) card.Suit + (card.Number - 1) * 4;
		
		int rowNumber = imageId / COLUMNS_IN_ATLAS;
		int columnNumber = imageId % COLUMNS_IN_ATLAS;

		Vector2 positionVector = new Vector2(columnNumber / (float) COLUMNS_IN_ATLAS, 1 - rowNumber / (float) ROWS_IN_ATLAS);
		
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Vector2[] uvs = mesh.uv;
		// Only UVs inside the atlas's top-left cell are shifted; the rest of the mesh keeps its
		// coordinates. MeshFilter.mesh gives this object its own mesh, so other cards are
		// unaffected.
		for (int i = 0; i < uvs.Length; i++) {
			if (uvs[i].x <= 1/ (float)COLUMNS_IN_ATLAS && uvs[i].y >= 1 - 1/(float)ROWS_IN_ATLAS)
			{
				uvs[i] += positionVector;
			}
		}
		mesh.uv = uvs;
	}

	public void MoveToRestingPosition()
	{
		transform.position = this.restingPosition;
		transform.rotation = this.restingRotation;
	}

	public void InitiateStartGameAnimation(float timeToStartAnimation, float animationDuration)
	{
		StartCoroutine(PerformStartAnimation(timeToStartAnimation, animationDuration));
	}

	IEnumerator PerformStartAnimation(float startTime, float animationDuration)
	{
		// Counted before the wait, so the card is treated as animating from the moment the deal is
		// scheduled.
		OnAnimationStart();

		// startTime is an absolute Time.time value, not a delay; a time already past starts at
		// once.
		yield return new WaitForSeconds(Mathf.Max(0, startTime - Time.time));
		yield return StartCoroutine(MoveCard(restingPosition, restingRotation, animationDuration, 2, liftAmount: 0f));

		// After arriving, the card dips by bounceVector and returns, each leg taking
		// bounceAnimationDuration.
		var bouncePosition = this.restingPosition + this.bounceVector;

		yield return StartCoroutine(MoveCard(bouncePosition, restingRotation, bounceAnimationDuration, 2, liftAmount: 0f));
		yield return StartCoroutine(MoveCard(restingPosition, restingRotation, bounceAnimationDuration, 2, liftAmount: 0f));

		OnAnimationFinished();
	}

	IEnumerator MoveCard(Vector3 endPosition, Quaternion endRotation, float animationDuration, int depthOfSmoothStep = 2, float liftAmount = 1)
	{
		Vector3 startPosition = transform.position;
		Quaternion startRotation = transform.rotation;
		float progress = 0;
		while (progress < 1)
		{
			// Progress grows by the share of the duration that one frame takes and is clamped at
			// 1; a zero duration gives infinity, so the move ends in its first frame.
			progress = Mathf.Min(1, progress + Time.deltaTime / animationDuration);

			float easeInEaseOutProgress = EvbeDex.Interpolation.EaseInEaseOut(progress, depthOfSmoothStep);
			// The sine is 0 at both ends and 1 halfway, so with liftAmount 1 the card passes
			// through flipMovement off the straight path at the midpoint.
			float displacementFactor = Mathf.Sin(progress * Mathf.PI);
			transform.position = Vector3.Lerp(startPosition, endPosition, easeInEaseOutProgress) + displacementFactor * liftAmount * flipMovement;
			transform.rotation = Quaternion.Lerp(startRotation, endRotation, easeInEaseOutProgress);

			yield return null;
		}
		// Sin of PI in floats is not exactly zero, so the end pose is set explicitly.
		transform.position = endPosition;
		transform.rotation = endRotation;
	}

	public void StartPredealBounceAnimation(float heightModifier, float startTime, float endTime)
	{
		StartCoroutine(AnimateBouncePreDeal(heightModifier, startTime, endTime));
	}

	IEnumerator AnimateBouncePreDeal(float heightModifier, float startTime, float endTime)
	{
		if (Time.time < startTime)
		{
			yield return new WaitForSeconds(startTime - Time.time);
		}
		Vector3 startPosition = transform.position;
		// Height is heightModifier * t * (duration - t): zero at start and end and highest
		// halfway; with heightModifier 2 and duration 0.5 the peak is 0.125.
		var animationDuration = endTime - startTime;

		var a = -heightModifier;
		var b = -a * animationDuration;
		OnAnimationStart();
		while (true)
		{
			// Yields before the first position update; on exit the exact start position is
			// restored.
			yield return null;
			var t = Time.time - startTime;
			if (t >= animationDuration)
			{
				break;
			}
			var newHeight = a * t * t + b * t;

			Vector3 newPos = startPosition + new Vector3(0, newHeight, 0);
			transform.position = newPos;
		}
		transform.position = startPosition;
		OnAnimationFinished();
	}

	public void AnimateToRestingPosition(float animationDuration, float startTime, bool withLift = true)
	{
		// A card already at rest starts no animation and so sends no finish notification.
		if (restingPosition == this.transform.position && restingRotation == this.transform.rotation)
		{
			return;
		}
		if (withLift)
		{
			StartCoroutine(LiftAndMove(restingPosition, restingRotation, animationDuration, startTime));
		}
		else
		{
			StartCoroutine(MoveWithoutLift(restingPosition, restingRotation, animationDuration, startTime));
		}
	}

	IEnumerator LiftAndMove(Vector3 endPosition, Quaternion endRotation, float animationDuration, float startTime)
	{
		OnAnimationStart();

		yield return new WaitForSeconds(Mathf.Max(0, startTime - Time.time));
		yield return StartCoroutine(MoveCard(endPosition, endRotation, animationDuration, 1, liftAmount: 1));

		transform.position = endPosition;
		transform.rotation = endRotation;

		OnAnimationFinished();
	}

	IEnumerator MoveWithoutLift(Vector3 endPosition, Quaternion endRotation, float animationDuration, float startTime)
	{
		OnAnimationStart();

		yield return new WaitForSeconds(Mathf.Max(0, startTime - Time.time));
		yield return StartCoroutine(MoveCard(endPosition, endRotation, animationDuration, 1, liftAmount: 0f));

		transform.position = endPosition;
		transform.rotation = endRotation;

		OnAnimationFinished();
	}

	void OnAnimationStart()
	{
		++ongoingAnimations;
		++globalOngoingAnimations;
		if (ongoingAnimations == 1)
		{
			gameObject.layer = movingCardsLayerNumber;
		}
		else
		{
			Debug.LogWarning("More than one animation (" + ongoingAnimations + ") seems to be playing on " + this);
		}
	}

	void OnAnimationFinished()
	{
		// The warning flags an unmatched call; the counters are still decremented.
		if (ongoingAnimations < 1)
		{
			Debug.LogWarning("Mismatched OnAnimationFinshed on " + this);
		}

		--ongoingAnimations;
		--globalOngoingAnimations;
		if (ongoingAnimations == 0)
		{
			gameObject.layer = selectableCardsLayerNumber;
		}

		// Only the animation that brings the global count to zero notifies the listeners.
		if (!CardsAreBeingAnimated())
		{
			CallAnimationFinishDelegates();
		}
	}

	void CallAnimationFinishDelegates()
	{
		foreach (CardViewAnimationListener listener in CardViewAnimationListeners)
		{
			listener.AllCardViewsHaveFinishedAnimating();
		}
	}

	public static bool CardsAreBeingAnimated()
	{
		return globalOngoingAnimations != 0;
	}

	public void SetRestingPlace(Vector3 position, Quaternion rotation)
	{
		this.restingPosition = position;
		this.restingRotation = rotation;
	}

	public bool IsAtRestingPosition()
	{
		// Compares position only; Unity's Vector3 equality allows a tiny tolerance.
		return this.transform.position == this.restingPosition;
	}

	public static void AddCardViewAnimationListener(CardViewAnimationListener listener)
	{
		// Adding the same listener twice has no effect.
		if (!CardViewAnimationListeners.Contains(listener))
		{
			CardViewAnimationListeners.Add(listener);
		}
	}

	public static void RemoveCardViewAnimationListener(CardViewAnimationListener listener)
	{
		if (CardViewAnimationListeners != null)
		{
			CardViewAnimationListeners.Remove(listener);
		}
	}

}
