/*
 * Pile view showing the model's tableau at index number, with its cards spread.
 */
using UnityEngine;

public class TableauView : PileView
{

    public int number;
    
    protected override PileOfCards GetPileFromGame(SolitaireGame game)
    {
        return game.Tableaus[number];
    }
    
    protected override bool DoesSpread()
    {
        return true;
    }
}
