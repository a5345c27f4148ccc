/*
 * Gaze arrow button that pages the cross-promotion banner through PromotionButton.Scroll.
 */
using UnityEngine;
using System.Collections;

public enum Direction
{
  Right = 0,
  Left = 1
}

public class ScrollButton : GazeButton
{
  public Direction arrowType;

  PromotionButton controller;
  PromoButtonAnimator animator;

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
    // Right pages forward by one and Left pages back by one; while the store fade runs, the call
    // does nothing.
    controller.Scroll(arrowType);
    animator.Select();
    return PostSelectAction.Restart;
  }

  public override void OnStartGaze()
  {
    animator.Highlight();
  }

  public override void OnStopGaze()
  {
    animator.StopHighlight();
  }

  IEnumerator scaleTransform(float waitTime, Vector3 newScale)
  {
    yield return new WaitForSeconds(waitTime);
    this.transform.localScale = newScale;
  }
}
