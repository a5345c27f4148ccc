/*
 * Stock pile: only its top card may move, and only to the waste. Nothing may be dropped onto it.
 */
using System.Collections.Generic;

public class Stock : PileOfCards
{
	public Stock ()
		: base ()
	{
	}

	public override void GetValidMoves(SolitaireGame game, Card card, List<Move> result)
	{
		if (Cards.Count == 0 || card != TopCardInPile ()) {
			return;
		}
		result.Add (new Move (game.Waste, card));
	}

	public override bool CanDrop(SolitaireGame game, Card card)
	{
		return false; // nobody can drop cards in the stock
	}
}
