/*
 * Tableau column: it decides where a face-up card or the run above it may go, and what may be
 * placed on the column.
 */
using System.Collections.Generic;

public class TableauPile : PileOfCards
{
	public TableauPile ()
		: base()
	{
	}

	public override void GetValidMoves(SolitaireGame game, Card card, List<Move> result)
	{
        if (!card.IsVisible) return;

		// I can go to any of the four foundations, but only if this card is
		// the last in this pile.
		if (card == TopCardInPile ())
		{
			foreach (var foundation in game.Foundations)
			{
				if (foundation.CanDrop(game, card))
				{
					// A foundation is offered only when the card is the top card of this pile.
					result.Add (new Move(foundation, card));
				}
			}
		}

		foreach (var tableau in game.Tableaus)
		{
            // Other tableaus are offered for any face-up card, not only the top one, because the
            // cards above it move along with it.
            if (tableau == this) continue;

			if (tableau.CanDrop(game, card))
			{
				result.Add(new Move(tableau, card));
			}
		}
	}

	public override bool CanDrop(SolitaireGame game, Card cardToAdd)
	{
        if(Cards.Count == 0)
        {
            // An empty tableau accepts only Number 13. Otherwise the card must be one lower and of
            // the other Color, for example a 7 onto an 8 of the other color.
            return cardToAdd.Number == 13;
        }

		Card card = TopCardInPile ();

		return cardToAdd.Number == card.Number - 1 &&
			cardToAdd.Color != card.Color;
	}

	public override List<Card> AllCardsBelongingToCard (Card card)
	{
		var result = new List<Card> ();
		bool cardFound = false;

		foreach (Card theCard in Cards) {
			// cardFound latches once the card is found, so the result is that card plus every card
			// above it. A card not in the pile gives an empty list.
			cardFound |= (card == theCard);
	
			if (cardFound) {
				result.Add (theCard);
			}
		}

		return result;
	}

	public bool AllCardsAreVisible()
	{
		if (Cards.Count == 0) return true;
		// Only the bottom card is examined.
		return Cards[0].IsVisible;
	}
}
