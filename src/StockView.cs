/*
 * Pile view bound to the model's stock pile, using the base layout.
 */
using UnityEngine;

public class StockView : PileView
{
    protected override PileOfCards GetPileFromGame(SolitaireGame game)
    {
        return game.Stock;
    }
}
