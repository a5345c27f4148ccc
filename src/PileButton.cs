/*
 * Lets the player move a card by gazing at it. The button accepts a card only during play, only
 * when the game allows that card to be moved automatically, and only when no card animation is
 * running. Selecting it asks the SolitaireView to auto-move the card from this pile. When the
 * puzzle is already solved and the card's next move is to a foundation, the gaze timer drops to
 * zero so that the finishing moves happen at once.
 */
using UnityEngine;

public class PileButton : GazeButton
{
    private SolitaireView gameView;
    private PileView pileView;
    private GameState gameState;

    public void Start()
    {
        // These are looked up among the parents, so the button must sit under objects that carry
        // these components.
        gameView  = GetComponentInParent<SolitaireView>();
        pileView  = GetComponentInParent<PileView>();
        gameState = GetComponentInParent<GameState>();
    }

    public override bool IsSelectable(GameObject obj)
    {
        if (!gameState.IsPlaying)
        {
            return false;
        }

        // Gazed objects without a CardView are rejected.
        var cardView = obj.GetComponent<CardView>();
        if (cardView == null)
        {
            return false;
        }

        return gameView.SolitaireGame.CanAutoMoveCard(cardView.Card) && !CardView.CardsAreBeingAnimated();
    }

    /// <summary>
    /// Handle being selected.
    /// </summary>
    public override PostSelectAction OnSelect(GameObject obj)
    {
        var cardView = obj.GetComponent<CardView>();
        gameView.AutoMove(pileView, cardView);
        return PostSelectAction.Restart;
    }

    public override float GetGazeTimerLength(GameObject obj, float defaultTime)
    {
        var cardView = obj.GetComponent<CardView>();
        var game = gameView.SolitaireGame;
        if (game.PuzzleIsSolved() && game.IsFoundationNextMoveForCard(cardView.Card))
        {
            // Ultra quick activation for foundation puzzle completion:
            return 0.0f;
        }
        else
        {
            return defaultTime;
        }
    }
}
