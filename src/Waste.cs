/*
 * Waste pile: its top card may move to any foundation or tableau that accepts it. Foundations are
 * listed first, so AutoMoveCard prefers them. Nothing may be dropped onto it.
 */
using System.Collections.Generic;


public class Waste : PileOfCards
{
	public Waste ()
		: base()
	{
	}

	public override void GetValidMoves (SolitaireGame game, Card card, List<Move> result)
	{
		// If there are no cards, or its not the top card, you cant move
		if (Cards.Count == 0 || card != TopCardInPile ()) {
			return;
		}

		foreach (var foundation in game.Foundations) {
			if (foundation.CanDrop(game, card)) {
				result.Add (new Move (foundation, card));
			}
		}

		foreach (var tableau in game.Tableaus) {
			if (tableau.CanDrop(game, card)) {
				result.Add (new Move (tableau, card));
			}
		}
	}

	public override bool CanDrop(SolitaireGame game, Card card)
	{
		return false; // nobody can drop cards in the waste
	}
}
