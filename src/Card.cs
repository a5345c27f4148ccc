/*
 * Models one playing card as a suit, a number and a face-up flag. The number and suit letter form
 * the Id, so 12 of Hearts gives 12h. Deck uses the Id as its lookup key, and Serialize writes it
 * out with a trailing '-' for face-down cards.
 */
using System;
using System.Text;

/// <summary>
/// Represents one card in a deck.
/// </summary>
public class Card
{

    /// Backing field for Number.
    private int number;

    /// Backing field for Suit.
    private CardSuit suit;

    /// Backing field for IsVisible.
    private bool isVisible;

    /// <param name="Number">A positive integer.</param>
    public Card(CardSuit Suit, int Number, bool visible = false)
    {
        this.suit = Suit;
        this.number = Number;
        // Cards start face down unless visible is passed.
        this.isVisible = visible;
    }

    /// <summary>
    /// A positive integer.
    /// </summary>
    public int Number
    {
        get
        {
            return this.number;
        }
    }

    public CardSuit Suit
    {
        get
        {
            return this.suit;
        }
    }

    /// <summary>
    /// Whether the face of the card should be visible or not.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return this.isVisible;
        }

        set
        {
            this.isVisible = value;
        }
    }

    /// <summary>
    /// A human-readable string that identifies one card.
    /// </summary>
    public string Id
    {
        get
        {
            return this.number.ToString() + this.GetSuitLetter();
        }
    }

    /// <summary>
    /// The standard color for the card.
    /// </summary>
    public CardColor Color
    {
        get
        {
            // Spades and clubs are black; every other suit, including hearts and diamonds, is red.
            if (Suit == CardSuit.Spades || Suit == CardSuit.Clubs)
            {
                return CardColor.Black;
            }
            else {
                return CardColor.Red;
            }
        }
    }

    /// <summary>
    /// Appends the serialized value of this object to a <see cref="StringBuilder" />.
    /// </summary>
    public string Serialize(StringBuilder buf)
    {
        buf.Append(this.number);
        buf.Append(this.GetSuitLetter());
        // Deck.FindAndUpdateCardFromString strips this '-' marker to restore a face-down card, for
        // example 7c-.
        if (!this.isVisible) buf.Append('-');
        // Returns the whole buffer contents, including anything appended before this card.
        return buf.ToString();
    }

    private char GetSuitLetter()
    {
        switch (this.suit)
        {
            case CardSuit.Spades:
                return 's';
            case CardSuit.Hearts:
                return 'h';
            case CardSuit.Diamonds:
                return 'd';
            case CardSuit.Clubs:
                return 'c';
            default:
                // A suit value outside these four cases makes Id, Serialize and ToString throw.
                throw new InvalidOperationException("Unknown suit: " + this.suit);
        }
    }

    /// <summary>
    /// Conversion to human-readable-ish format for debugging or logging.
    /// </summary>
    public override string ToString()
    {
        return this.Id;
    }

}
