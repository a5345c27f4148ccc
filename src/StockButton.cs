/*
 * Gaze button over the stock that either moves the waste back to the stock or flips stock cards to
 * the waste, handing both actions to SolitaireView.
 */
using UnityEngine;

public class StockButton : GazeButton
{

    SolitaireView gameView;
    GameState gameState;
    

    public void Start()
    {
        gameView = GetComponentInParent<SolitaireView>();
        gameState = GetComponentInParent<GameState>();
    }

    /// <summary>
    /// Selectable only while playing, with a flip possible in either direction and no card
    /// animating, so a flip never starts in the middle of an animation.
    /// </summary>
    public override bool IsSelectable(GameObject obj)
    {
        if(!gameState.IsPlaying)
        {
            return false;
        }

        SolitaireGame game = gameView.SolitaireGame;
        return (game.CanFlipStockToWaste() || game.CanFlipWasteToStock()) && !CardView.CardsAreBeingAnimated();
    }

    public override PostSelectAction OnSelect(GameObject obj)
    {
        SolitaireGame game = gameView.SolitaireGame;
        // Moving the waste back takes priority; otherwise the stock is flipped.
        if (game.CanFlipWasteToStock())
        {
            gameView.FlipWaste();
            return PostSelectAction.WaitForLookAway;
        }
        else
        {
            gameView.FlipStock();
            return PostSelectAction.WaitForLookAway;
        }
    }


}
