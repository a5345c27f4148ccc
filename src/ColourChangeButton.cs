/*
 * Gaze button that switches the card styles to the material index it holds, pressing in briefly
 * while it plays a sound.
 */
using UnityEngine;
using System.Collections;

public class ColourChangeButton : GazeButton
{
  public int material;

  DeckView deckView;
  GameState gameState;
  ThreeCardSwitchCardReplacer threeCards;

  bool isPressed;

  public Vector3 pressedOffset = new Vector3(0, -0.0065f, 0);
  public float pressTime = 0.5f;

  public void Start()
  {
    deckView = FindObjectOfType<DeckView>();
    threeCards = FindObjectOfType<ThreeCardSwitchCardReplacer>();
    gameState = FindObjectOfType<GameState>();
  }

  public override bool IsSelectable(GameObject obj)
  {
    // Rejects selection for pressTime after each press, so one press cannot fire twice.
    return !isPressed;
  }

  public override PostSelectAction OnSelect(GameObject obj)
  {
    SoundManager.instance.PlayFlipWaste(pressTime);
    StartCoroutine(AnimatePress());
    deckView.ChangeCardStyles(material);
    if (!gameState.IsPlaying)
    {
      // The three display cards are restyled only when no game is being played.
      threeCards.changeStyles(material);
    }
    return PostSelectAction.Restart;
  }

  IEnumerator AnimatePress()
  {

    isPressed = true;

    Vector3 originalPosition = this.gameObject.transform.localPosition;
    // The original position is saved first so the button returns to exactly where it started.
    this.gameObject.transform.localPosition += pressedOffset;

    yield return new WaitForSeconds(pressTime);

    this.gameObject.transform.localPosition = originalPosition;
    isPressed = false;
  }



}
