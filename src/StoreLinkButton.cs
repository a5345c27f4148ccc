/*
 * Gaze button that starts the fade to the store through PromotionButton and then refuses selection
 * for one second.
 */
using UnityEngine;
using System.Collections;

public class StoreLinkButton : GazeButton
{
  PromotionButton controller;
  PromoButtonAnimator animator;
  bool isSelectable = true;

  private void Awake()
  {
    animator = GetComponent<PromoButtonAnimator>();
  }

  public override PostSelectAction OnSelect(GameObject obj)
  {
    if (controller == null)
    {
      controller = PromotionButton.instance;
    }
    controller.SendToStore();
    animator.Select();
    StartCoroutine(DisableForTime(1));
    return PostSelectAction.Restart;
  }

  IEnumerator DisableForTime(float time)
  {
    isSelectable = false;
    float elapsedTime = 0;
    while (elapsedTime < time)
    {
      elapsedTime += Time.deltaTime;
      yield return new WaitForEndOfFrame();
      // Select is replayed on the animator every frame of the lockout.
      animator.Select();
    }
    isSelectable = true;
  }

  public override bool IsSelectable(GameObject obj)
  {
    // Returns false while DisableForTime runs, so repeated gaze selections during that second are
    // rejected.
    return isSelectable;
  }

  public override void OnStartGaze()
  {
    animator.Highlight();
  }

  public override void OnStopGaze()
  {
    animator.StopHighlight();
  }
}
