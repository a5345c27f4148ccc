/*
 * Builds and owns one instance of each card, 13 numbers for each CardSuit value in enum order, and
 * indexes them by Id. Shuffle reorders the shared list. FindAndUpdateCardFromString and
 * GetCardById return these same Card objects.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Represents a collection of virtual playing cards.
/// </summary>
public class Deck
{

    /// Backing field for member Cards.
    private List<Card> cards;

    /// Backing field for member cardsById.
    private Dictionary<string, Card> cardsById;

    /// <summary>
    /// Intializes a new instance of a Deck, containing all 52 cards in a default order.
    /// </summary>
    public Deck()
    {
        this.cards = new List<Card>(52);
        this.cardsById = new Dictionary<string, Card>(52);
        foreach (CardSuit suit in Enum.GetValues(typeof(CardSuit)))
        {
            for (int number = 1; number <= 13; number++)
            {
                // New cards are face down, since visible defaults to false.
                var card = new Card(suit, number);
                this.cards.Add(card);
                this.cardsById.Add(card.Id, card);
            }
        }
    }

    /// <summary>
    /// All 52 cards in the deck. This list must not be modified directly.
    /// </summary>
    public List<Card> Cards
    {
        get
        {
            return this.cards;
        }
    }

    /// <summary>
    /// Randomly reorders the cards in a deck.
    /// </summary>
    public void Shuffle()
    {
        var rand = new Random();
        int n = this.Cards.Count;
        while (n > 1)
        {
            // Fisher-Yates step: k is drawn from 0..n-1 and swapped into slot n-1, so with 52
            // cards the first swap fills index 51.
            int k = rand.Next(0, n);
            n--;

            Card tmp = this.Cards[k];
            this.Cards[k] = this.Cards[n];
            this.Cards[n] = tmp;
        }
    }

    /// <summary>
    /// Finds one card in the deck and updates its visibility.
    /// Each deck is initialized with 52 cards, so this code can
    /// assume that the card will be found.
    /// </summary>
    public Card FindAndUpdateCardFromString(string data)
    {
        var isVisible = true;

        // A trailing '-' marks a face-down card: 7c- looks up 7c and sets IsVisible to false.
        if (data.EndsWith("-"))
        {
            data = data.Substring(0, data.Length - 1);
            isVisible = false;
        }
        Card card;
        try
        {
            card = this.cardsById[data];
        }
        catch (System.Collections.Generic.KeyNotFoundException)
        {
            throw new ApplicationException("Unknown card: " + data);
        }

        // Visibility is written onto the shared card, so every holder of that card sees the
        // change.
        card.IsVisible = isVisible;
        return card;
    }

    /// <summary>
    /// Looks up a card using its human-readable ID.
    /// </summary>
    public Card GetCardById(string id)
    {
        return this.cardsById[id];
    }
}
