/// <summary>
/// Represents the movement of a card from one tableau to another or from a tableau to
/// a foundation. Note that this code does not actually check that the move is legal.
/// </summary>
public struct Move
{

    /// <summary>
    /// Where are we moving this card to?
    /// </summary>
    public readonly PileOfCards toPile;

    /// <summary>
    /// Which card is being moved?
    /// </summary>
    public readonly Card card;

    /// <param name="toPile">Target location.</param>
    /// <param name="card">Card to move from the previous location to the new one.</param>
    public Move(PileOfCards toPile, Card card)
    {
        // Holds only references; the pile the card leaves is not recorded.
        this.toPile = toPile;
        this.card = card;
    }


    /// <summary>
    /// Human-readable string representation.
    /// </summary>
    public override string ToString()
    {
        // Both parts print through their own ToString; a card prints its Id, such as 7c.
        return "Move(" + this.card + ", " + this.toPile + ")";
    }
}
