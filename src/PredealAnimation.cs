/*
 * While enabled, repeatedly plays a bounce on every card in the deck. It waits delayBefore seconds
 * before the first bounce, and after each bounce waits delayBetween seconds and checks whether it
 * is still enabled before starting the next one. Each card's bounce starts slightly later than the
 * previous card's, while all of them end at the same time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(DeckView))]
public class PredealAnimation : MonoBehaviour
{
    private DeckView deckView;
    public float delayBefore = 8.0f;
    public float delayBetween = 4.0f;
    public float animationLength = 1f;
    public float delayBetweenCard = 0.005f;
    private bool running = false;
    
    private void Start ()
    {
        // Assigned in Start even though OnEnable runs first; the coroutine's initial wait means
        // deckView is set before it is used.
        deckView = GetComponent<DeckView> ();
    }

    private void OnEnable ()
    {
        // Disabling the component does not stop the coroutine, which exits on its own at its next
        // check of isActiveAndEnabled. The flag stops a quick re-enable from starting a second
        // loop alongside the first.
        if (!running)
        {
            StartCoroutine (Animate ());
        }
    }
    private void OnDisable ()
    {
        // Deactivating the object kills the coroutine before it clears the flag, so it is cleared
        // here and OnEnable starts the animation again.
        if (!gameObject.activeInHierarchy) running = false;
    }

    IEnumerator Animate ()
    {
        running = true;
        yield return new WaitForSeconds (delayBefore);
        while (isActiveAndEnabled)
        {
            StartPreDealBounceAnimation ();
            yield return new WaitForSeconds (delayBetween);
        }
        running = false;
    }

    private void StartPreDealBounceAnimation ()
    {
        float startTime = Time.time + 0.03f;
        float stopTime = startTime + animationLength;
        float cardCounter = 0f;
        foreach (var kvp in deckView.CardViews)
        {
            CardView card = kvp.Value;
            // For example, with the defaults card 10 starts 0.05 s after the first card but still
            // ends at stopTime, so later cards have a slightly shorter bounce.
            float adjustedStart = startTime + cardCounter * delayBetweenCard;
            float adjustedEnd = stopTime;
            card.StartPredealBounceAnimation (0.6f, adjustedStart, adjustedEnd);
            cardCounter++;
        }
    }
}
