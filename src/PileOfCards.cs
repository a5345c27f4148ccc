/*
 * Base class for the game's piles. It holds a pile's cards in a list whose last element is the top
 * card, and turns that list to and from comma-separated text. Subclasses decide which moves a card
 * may make out of the pile and what may be dropped onto it. SolitaireGame calls all of this
 * through the base type.
 */
using System.Collections.Generic;
using System;
using System.Text;

public abstract class PileOfCards
{
	private List<Card> cardList;

	public PileOfCards()
	{
		cardList = new List<Card>();
	}

	public List<Card> Cards
	{
		get { return cardList; }
	}

	public Card TopCardInPile()
	{
		// An empty pile has no top card, so callers get null and must check for it.
		if (Cards.Count == 0) {
			return null;
		}
		return Cards [Cards.Count - 1];
	}

    // This should be overridden by subclasses
    public virtual List<Card> AllCardsBelongingToCard(Card card)
    {
        // By default a card moves alone. TableauPile overrides this to carry the cards stacked
        // above the chosen card.
        var result = new List<Card>();
        result.Add(card);
        return result;
    }

    // This should be overridden by subclasses
    public abstract void GetValidMoves(SolitaireGame game, Card card, List<Move> result);

    // This should be overridden by subclasses
    public abstract bool CanDrop(SolitaireGame game, Card card);

	public override string ToString()
	{
		var builder = new StringBuilder();
		builder.Append (this.GetType());
		builder.Append (" [");
		Serialize (builder);
		builder.Append (']');
		return builder.ToString ();
	}

	public static List<Card> Deserialize(Deck deck, string data)
	{
		// An empty pile serializes to an empty string. Split would turn that into one empty piece,
		// so it is mapped straight to an empty list instead.
		if (data == String.Empty) {
			return new List<Card>();
		}

		string[] pieces = data.Split (',');

		var result = new List<Card> (pieces.Length);
		// The order of the pieces is kept, so the last piece becomes the top card of the restored
		// pile.
		foreach (var p in pieces) {
			Card card = deck.FindAndUpdateCardFromString (p);
			result.Add (card);
		}
		return result;
	}

	public void Serialize(StringBuilder builder)
	{
		// Cards are written bottom to top, with commas only between them, which is the form
		// Deserialize splits apart. An empty pile appends nothing.
		bool isFirst = true;

		foreach (var card in cardList) {
			if (!isFirst) {
				builder.Append (',');
			}

			card.Serialize (builder);

			isFirst = false;
		}
	}
}
