/*
 * Shows the game's foundation pile at index number.
 */
using UnityEngine;

public class FoundationView : PileView
{
    public int number;

    protected override PileOfCards GetPileFromGame(SolitaireGame game)
    {
        return game.Foundations[number];
    }
}
