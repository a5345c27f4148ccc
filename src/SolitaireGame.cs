/*
 * Holds one solitaire game: a stock, a waste, four foundations and seven tableaus, and applies the
 * rules to them. A game is built either by dealing a deck through CreateFromDeck or by parsing the
 * text that Serialize writes. Move lookup is delegated to the pile that holds the card, via its
 * GetValidMoves. AutoMoveCard applies the first move found and remembers the remaining ones for
 * that card, so repeated calls on the same card cycle through destinations. Two win checks are
 * offered: one looks at tableau visibility, the other at foundation tops.
 */
using System.Collections.Generic;
using System;
using System.Text;


public class SolitaireGame
{
	private Stock stock;
	private Waste waste;
	private List<Foundation> foundations;
	private List<TableauPile> tableaus;

	/// <summary>
	/// lastMovedCard and possibleMovesForLastMovedCard are written together only at the end of
	/// AutoMoveCard. Together they form its memo of move targets for a single card.
	/// </summary>
	private Card lastMovedCard;
	private int amountOfCardsToDraw;
	private List<Move> possibleMovesForLastMovedCard;

	/// <summary>
	/// The constructor is private, so a game comes only from CreateFromDeck or Deserialize. Both
	/// fill the empty piles created here.
	/// </summary>
	private SolitaireGame ()
	{
		// Create piles:
		foundations = new List<Foundation> ();
		for (int i = 0; i < 4; i++) {
			foundations.Add (new Foundation ());
		}
		tableaus = new List<TableauPile> ();

		for (int i = 0; i < 7; i++) {
			tableaus.Add (new TableauPile ());
		}

		// Create the waste and the stock:
		waste = new Waste ();
		stock = new Stock ();

		possibleMovesForLastMovedCard = new List<Move> ();
	}

	public Stock Stock
	{
		get { return stock; }
	}

	public Waste Waste
	{
		get { return waste; }
	}

	public List<Foundation> Foundations
	{
		get { return foundations; }
	}

	public List<TableauPile> Tableaus
	{
		get { return tableaus; }
	}

	public int AmountOfCardsToDraw
	{
		get { return amountOfCardsToDraw; }
	}

	public static SolitaireGame CreateFromDeck(Deck deck, int amountOfCardsToDraw)
	{
		var result = new SolitaireGame ();
		result.SetAmountOfCardsToDrawOnce (amountOfCardsToDraw);
		result.DealCardsIntoPiles (deck);
		return result;
	}

	public void SetAmountOfCardsToDrawOnce(int amtOfCards)
	{
		amountOfCardsToDraw = amtOfCards;
	}

	/// <summary>
	/// Parses text such as A=3|S=...|W=...|F0=...|T2=... . Each segment's first letter picks the
	/// pile, and any digits after the letter pick the foundation or tableau index. Piles missing
	/// from the text stay empty, which matches SerializePile skipping empty piles. An unknown
	/// letter throws an ApplicationException.
	/// </summary>
	public static SolitaireGame Deserialize(Deck deck, string data)
	{
		var result = new SolitaireGame ();

		string[] segments = data.Split ('|');

		foreach (string s in segments) {
			string[] pieces = s.Split ('=');

			string key = pieces[0];
			string value = pieces[1];

			PileOfCards pile;

			switch (key [0]) {
			case 'A':
				result.SetAmountOfCardsToDrawOnce (Int32.Parse (value));
				// continue skips the card parsing below, because the A segment holds a number, not
				// cards.
				continue;
			case 'S':
				pile = result.Stock;
				break;
			case 'W':
				pile = result.Waste;
				break;
			case 'F':
				pile = result.Foundations[Int32.Parse(key.Substring(1))];
				break;
			case 'T':
				pile = result.Tableaus[Int32.Parse(key.Substring(1))];
				break;
			default:
				throw new ApplicationException("Invalid type: " + pieces[0]);
			}

			// AddRange appends, so a pile named twice in the text would hold both card lists.
			pile.Cards.AddRange(PileOfCards.Deserialize (deck, value));
		}


		return result;
	}

	/// <summary>
	/// Writes A first, then the stock, the waste, the foundations F0 to F3 and the tableaus T0 to
	/// T6. Each segment ends in '|'.
	/// </summary>
	public string Serialize()
	{
		var builder = new StringBuilder ();

		SerializeAmountOfCardsToDraw (builder, AmountOfCardsToDraw);

		SerializePile (builder, stock, 'S');
		SerializePile (builder, waste, 'W');

		int index = 0;
		foreach (var pile in foundations) {
			SerializePile (builder, pile, 'F', index++);
		}

		index = 0;
		foreach (var pile in tableaus) {
			SerializePile (builder, pile, 'T', index++);
		}

		// Drops the final '|'. The A segment is written on every call, so there is always one to
		// drop; for example "A=1|S=x|" becomes "A=1|S=x".
		--builder.Length;

		return builder.ToString ();
	}

	private static void SerializeAmountOfCardsToDraw(StringBuilder builder, int amountOfCardsToDraw)
	{
		builder.Append ('A');
		builder.Append ('=');
		builder.Append (amountOfCardsToDraw);
		builder.Append ('|');
	}

	/// <summary>
	/// An index of -1 marks a single pile (stock or waste), which gets no number after its letter.
	/// Empty piles write nothing at all.
	/// </summary>
	private static void SerializePile(StringBuilder builder, PileOfCards pile, char letter, int index = -1)
	{
		if (pile.Cards.Count == 0) {
			return;
		}

		builder.Append (letter);
		if (index != -1) {
			builder.Append (index);
		}

		builder.Append ('=');

		pile.Serialize (builder);

		builder.Append ('|');
	}


	private void DealCardsIntoPiles(Deck theDeck)
	{
		// First deal out the tableaus, then
		// put the remainder in the stock.  The cards that are in the
		// stock actually come out of the deck already shuffled.
		int card = 0;
		// Tableau n receives n+1 cards taken from the front of the deck. That deals 1+2+...+7 = 28
		// cards, so card ends at 28.
		for (int tableauNum = 0; tableauNum <= 6; tableauNum++)
		{
			TableauPile tableau = tableaus[tableauNum];

			for (int i = 0; i <= tableauNum; i++) {
				var theCard = theDeck.Cards [card++];
				tableau.Cards.Add (theCard);
			}

			var topCard = tableau.TopCardInPile ();
			topCard.IsVisible = true; // top card should be flipped face-up
		}

		// Put the rest in the stock
		int cardsLeft = theDeck.Cards.Count - card;
		// Every deck card from index 28 to the end goes to the stock in deck order. The deck's
		// last card therefore becomes the stock's top.
		stock.Cards.AddRange(theDeck.Cards.GetRange (card, cardsLeft));
	}

	public bool CanFlipStockToWaste()
	{
		return Stock.Cards.Count != 0;
	}

	/// <summary>
	/// Flips cards from stock to waste pile.
	/// </summary>
	/// <returns>The number of cards flipped</returns>
	public int FlipCardsFromStockToWaste()
	{
		int cardsFlipped = 0;
        // Moves up to AmountOfCardsToDraw cards and stops early if the stock runs out. For
        // example, with a draw of 3 and 2 cards left, 2 cards are flipped and 2 is returned. Each
        // card goes from the stock top face up onto the waste top, so the cards' order reverses.
        for (int i = 1; i<= AmountOfCardsToDraw && Stock.Cards.Count > 0; i++)
        {
			var topCard = Stock.TopCardInPile ();
			stock.Cards.RemoveAt (Stock.Cards.Count - 1);
			topCard.IsVisible = true;
			waste.Cards.Add(topCard);
			cardsFlipped++;
        }
		return cardsFlipped;
	}

	public void FlipWasteToStock()
	{
		var cards = Waste.Cards;
		// Reversing in place puts the waste's bottom card on top of the stock. The stock is then
		// flipped again in the same order as before. The cards are appended to the stock before
		// the waste is cleared.
		cards.Reverse ();

		cards.ForEach (x => {
			x.IsVisible = false;
		});

		Stock.Cards.AddRange (cards);
		Waste.Cards.RemoveRange(0, Waste.Cards.Count);
	}

	public bool CanFlipWasteToStock()
	{
		// Recycling is offered only once the stock is empty and the waste has cards in it.
		return Stock.Cards.Count == 0 && Waste.Cards.Count > 0;
	}

	private PileOfCards GetPileForCard(Card card)
	{
		// Searches by reference: tableaus first, then foundations, waste and stock. A card found
		// in none of them gives null.
		foreach (TableauPile tableau in tableaus) {
			if (tableau.Cards.Contains (card)) {
				return tableau;
			}
		}

		foreach (Foundation foundation in foundations) {
			if (foundation.Cards.Contains (card)) {
				return foundation;
			}
		}

		if (Waste.Cards.Contains (card)) {
			return Waste;
		}

		if (Stock.Cards.Contains (card)) {
			return Stock;
		}

		return null;
	}

	public override string ToString ()
	{
		var builder = new StringBuilder ("SolitaireGame: ");

		builder.Append (stock);
		builder.Append (" ");
		builder.Append (waste);
		builder.Append (" ");

		foreach (var pile in foundations) {
			builder.Append (pile.ToString ());
			builder.Append (" ");
		}

		foreach (var pile in tableaus) {
			builder.Append (pile.ToString ());
			builder.Append (" ");
		}

		return builder.ToString ();
	}

    public bool CanAutoMoveCard(Card card)
    {
        var moves = GetPossibleMovesForCard(card);
        return moves.Count > 0;
    }

    public bool PuzzleIsSolved()
    {
        foreach (var tableau in Tableaus)
        {
            // A tableau counts as done when it is empty or its bottom card is face up (see
            // AllCardsAreVisible). Foundations are not looked at here.
            if (!tableau.AllCardsAreVisible()) return false;
        }
        return true;
    }

    public List<Card> AutoMoveCard(Card card)
    {
        List<Move> possibleMoves;
        // The code in this function is very tricky because it's 
        // memoizing the result of the last effort of finding possible
        // moves to avoid redundant work.
        if (card == lastMovedCard)
        {
            // Reusing the stored list is what makes repeated calls on the same card rotate through
            // its targets. Any other card starts a fresh lookup.
            possibleMoves = possibleMovesForLastMovedCard;
        }
        else
        {
            possibleMoves = GetPossibleMovesForCard(card);
        }

        if (possibleMoves.Count == 0)
            throw new ApplicationException("No possible moves");

        // The first move is taken. Waste and tableau cards list foundations before tableaus, so a
        // foundation is preferred when one fits.
        var move = possibleMoves[0];
        var fromPile = GetPileForCard(move.card);
        // For a tableau card this is the chosen card plus every card stacked on it, so the whole
        // run moves. Piles that keep the base method move the card alone.
        var cardsMoved = fromPile.AllCardsBelongingToCard(card);
        // Cards are removed by membership in cardsMoved, then appended in the same bottom-to-top
        // order, so the run keeps its sequence on the target pile.
        fromPile.Cards.RemoveAll (cardsMoved.Contains);
        move.toPile.Cards.AddRange(cardsMoved);

        // Flip the next card up in the pile if needed
        if (fromPile.Cards.Count != 0)
        {
            Card topCard = fromPile.TopCardInPile();
            if (topCard.IsVisible == false)
            {
                topCard.IsVisible = true;
                // The newly revealed card is added to the returned list, so the list names it
                // along with the moved cards.
                cardsMoved.Add(topCard);
            }
        }

        // Now update the possible moves so we can remember them
        foreach (var newMove in GetPossibleMovesForCard(card))
        {
            // Moves available from the card's new position are merged in, skipping any already
            // listed.
            if (!possibleMoves.Contains(newMove)) possibleMoves.Add(newMove);
        }

        // Make sure the card we were going to move to doesn't get moved again
        // in this batch
        possibleMoves.RemoveAt(0);
        // The move just made goes to the back, so the next call on the same card tries the next
        // target first. For example, with targets T2 then T5 and nothing new found, moving to T2
        // leaves T5 first and T2 last.
        possibleMoves.Add(move);

        // memoize
        lastMovedCard = card;
        possibleMovesForLastMovedCard = possibleMoves;

        return cardsMoved;
    }

    private static string ListToString<T>(IEnumerable<T> list)
    {
        // Joins each item's ToString output with commas only between items.
        var builder = new StringBuilder();
        bool isFirst = true;

        foreach(var item in list)
        {
            if (!isFirst)
            {
                builder.Append(',');
            }
            builder.Append(item);
            isFirst = false;
        }

        return builder.ToString();
    }


	public List<Move> GetPossibleMovesForCard(Card card)
	{
        // A face-down card has no moves. For a face-up card, the pile holding it fills the list.
        if (!card.IsVisible)
        {
			return new List<Move>(); // empty list
        }

		var result = new List<Move> ();
		PileOfCards pile = GetPileForCard (card);

		pile.GetValidMoves (this, card, result);

		return result;
	}

	public bool IsFoundationNextMoveForCard(Card card)
	{
		var moves = GetPossibleMovesForCard (card);
		if (moves.Count == 0) {
			return false;
		}

		// Only the first move is checked, because that is the move AutoMoveCard applies after a
		// fresh lookup.
		return moves [0].toPile is Foundation;
	}

	public bool IsFinished()
	{
		// An empty foundation, or any foundation whose top card's Number is not 13, means the game
		// is not finished.
		foreach (var fPile in Foundations) {
			Card card = fPile.TopCardInPile ();
			if (card == null || card.Number != 13) {
				return false;
			}
		}

		return true;
	}
}
