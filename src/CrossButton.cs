/*
 * Gaze button that closes the cross-promotion banner and clears the game's promotion flag.
 */
using UnityEngine;

public class CrossButton : GazeButton
{

  GameState gameState;
  PromotionButton controller;
  PromoButtonAnimator animator;

  private void Awake()
  {
    animator = GetComponent<PromoButtonAnimator>();
  }

  public override PostSelectAction OnSelect(GameObject obj)
  {
    // The references are looked up on the first selection, after PromotionButton has set its
    // static instance.
    if (controller == null || gameState == null)
    {
      controller = PromotionButton.instance;
      gameState = FindObjectOfType<GameState>();
    }
    controller.HidePromotion();
    gameState.ShowingPromotion = false;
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

}
