/*
 * Foundation pile rules: only an ace can start the pile, each later card must follow the top card
 * in the same suit, and only the top card can move back to a tableau.
 */
using System.Collections.Generic;

/// <summary>
/// Represents a pile for an Ace-2-3-...-10-J-Q-K sequence of any one suit.
/// </summary>
public class Foundation : PileOfCards
{

    public override void GetValidMoves(SolitaireGame game, Card card, List<Move> result)
    {
        if (card != this.TopCardInPile()) return; // can only remove the top card
        // Each tableau that accepts the card yields one move.
        foreach (TableauPile tableau in game.Tableaus)
        {
            if (tableau.CanDrop(game, card))
            {
                result.Add(new Move(tableau, card));
            }
        }
    }

    public override bool CanDrop(SolitaireGame game, Card cardToAdd)
    {
        // interesting edge case: this assumes that the game will never contain any
        // unintentional but affine duplicate cards (both with number=1, for example).
        if (this.Cards.Count == 0)
        {
            return cardToAdd.Number == 1;
        }
        else
        {
            var lastCard = this.TopCardInPile();
            // For example, a top card of 5h accepts only 6h.
            return cardToAdd.Number == lastCard.Number + 1 &&
                   cardToAdd.Suit == lastCard.Suit;
        }
    }

}
