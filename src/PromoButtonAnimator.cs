/*
 * Animates a button transform by easing its scale toward a target and pushing it briefly forward
 * when selected. Awake records the resting scale and position. Highlight and StopHighlight only
 * change the target scale, and Update applies the easing every frame. While a select push runs,
 * the per-frame return to the resting position is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

public class PromoButtonAnimator : MonoBehaviour {
    public Transform compToAnimate;
    Vector3 originalPos;
    bool beingSelected = false;
    public float scaleSpeed = 10f;
    public float maxScale = 1.2f;
    public float selectMoveAmount = .02f;

    float baseScale = 1;
    float toScale = 1.2f;

    public void Awake() {
        baseScale = compToAnimate.localScale.x;
        originalPos = compToAnimate.localPosition;
        toScale = baseScale;
    }

    void Update() { ApplyAnimatedValues(compToAnimate); }

    public void Highlight() {
        toScale = maxScale;
    }

    public void StopHighlight() {
        toScale = baseScale;
    }

    public void Select() {
        StartCoroutine(SelectRoutine());
    }

    /// <summary>
    /// A second Select during a push is ignored; after 0.1 s the flag clears and Update eases the
    /// button back to its resting position.
    /// </summary>
    IEnumerator SelectRoutine() {
        if (beingSelected) yield break;
        beingSelected = true;
        float time = 0.1f;
        float currentTime = 0;
        while (currentTime < time) {
            currentTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            compToAnimate.localPosition = Vector3.Lerp(compToAnimate.localPosition, originalPos + Vector3.forward * selectMoveAmount, currentTime / time);
        }

        beingSelected = false;
    }

    void ApplyAnimatedValues(Transform button) {
        if (button != null) {
            if (!beingSelected) { compToAnimate.localPosition = Vector3.Lerp(compToAnimate.localPosition, originalPos, Time.deltaTime * scaleSpeed); }

            // With scaleSpeed 10 at 60 fps, each frame closes about 17% of the remaining gap (10 ×
            // 1/60).
            button.localScale = Vector3.Lerp(button.localScale, Vector3.one * toScale, Time.deltaTime * scaleSpeed);
        }
    }
}
