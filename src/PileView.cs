/*
 * Base class for a pile's view; it places the pile's cards on the curved placement surface.
 * UpdateCardPositions first projects the pile's own position onto the surface to get a UV base
 * point, then records which cards are face up. It then gives each card a resting place at a lower
 * v than the base point, lifted off the surface along the normal by the card's index, and finally
 * moves the drop zone to the next free slot. Subclasses choose the pile from the game and decide
 * whether it spreads; in a spreading pile each card's v offset depends on whether the cards before
 * it are visible.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class PileView : MonoBehaviour
{
    /// <summary>
    /// UV coordinate of the pile's first card, set by UpdateBasePoint; every slot is offset from
    /// it.
    /// </summary>
    protected Vector2 basePoint;
    protected SolitaireView gameView;
    protected DeckView deckView;

    // The drop zone for the pile is a collider. The drop zone must be
    // updated when the pile's contents change. So we'll cache it.
    private Transform DropZone;

    public SolitaireView GameView
    {
        get { return gameView; }
        set { gameView = value; }
    }

    public PileOfCards Pile
    {
        get { return GetPileFromGame( gameView.SolitaireGame ); }
    }

    /// <summary>
    /// Face-up flag for each card, by index, refreshed by UpdateCardVisibilityArray; it has room
    /// for 100 cards.
    /// </summary>
    protected System.Collections.BitArray cardVisibilityInStack;

    abstract protected PileOfCards GetPileFromGame( SolitaireGame game );

    public void Start()
    {
        gameView = GetComponentInParent<SolitaireView>();
        deckView = GetComponentInParent<DeckView>();
        // GetComponentInParent means the pile must be placed under the SolitaireView and DeckView
        // objects.
        cardVisibilityInStack = new System.Collections.BitArray( 100 );
    }

    /// <summary>
    /// Generate the points from which we will offset the cards to get their
    /// positions.
    /// </summary>
    void UpdateBasePoint()
    {
        // Calculate 3D coords from base UV coords, then convert it back to UV coords,
        // because we want the UV coords to be accurate for the y axis.  The client UV
        // coords may being off a bit due to raycasting.
        PlacementSurface placementSurface = gameView.PlacementSurface;
        CardPosition position;
        // On a hit, the pile's transform is snapped onto the surface and turned so that its
        // forward axis points away from the facing point.
        if (placementSurface.Project( transform.position, out position ))
        {
            basePoint = position.uv;
            transform.position = position.world;
            transform.rotation = Quaternion.LookRotation( -position.normal );
        }
        else
        {
            Debug.LogWarning( "Could not hit " + placementSurface + " by casting towards " + name + " at " + transform.position );
            // Falls back to the centre of UV space so the pile still gets positions.
            basePoint = new Vector2( 0.5f, 0.5f );
        }
    }

    /// <summary>
    /// Finds the CardView objects for the cards in our pile and
    /// assigns them positions.
    /// </summary>
    public void UpdateCardPositions()
    {
        // The base point and the visibility flags must be refreshed before any slot is computed,
        // because GetPositionForCardOfIndex reads both.
        UpdateBasePoint();
        UpdateCardVisibilityArray();

        int indexForCard = 0;
        foreach (Card card in Pile.Cards)
        {
            CardView cardView = deckView.GetCardView( card );
            CardPosition pos = GetPositionForCardOfIndex( indexForCard );
            cardView.SetRestingPlace( pos.world, GetRotationForCard( card, pos ) );
            // Each card is reparented under this pile's object.
            cardView.gameObject.transform.parent = this.gameObject.transform;
            indexForCard++;
        }

        UpdateDropZoneForPile();
    }

    /// <summary>
    /// Given a card, return the position which it should take
    /// in our pile.
    /// </summary>
    /// <param name="card">We must contain this card</param>
    /// <returns>The position it should have</returns>
    public CardPosition GetPositionForCard( Card card )
    {
        int indexForCard = Pile.Cards.IndexOf( card );
        return GetPositionForCardOfIndex( indexForCard );
    }

    /// <summary>
    /// Given a card, return the position which it should take
    /// in our pile.
    /// </summary>
    /// <param name="indexForCard">The index of the card in the array</param>
    /// <returns>The position it should have</returns>
    protected virtual CardPosition GetPositionForCardOfIndex( int indexForCard )
    {
        Vector2 uv = basePoint;
        // For example, in a spreading pile holding hidden, hidden and visible cards, card 2 sits 2
        // × hiddenCardsSpreadOffset below the base in v. The next slot (index 3) sits 2 × hidden +
        // 1 × visibleCardsSpreadOffset below it.
        float offset = UVYSpreadForCardWithIndex( indexForCard );
        uv.y -= offset;

        // Y can't be 0 or less. This is because if the raycast hits
        // at the very very edge, bad things happen when GetPositionFromUV looks
        // for the UV texture coordinate and #@$@! screws up.
        if (uv.y <= 0.0f) uv.y = 0.00001f;
        

        CardPosition retval = gameView.PlacementSurface.GetPositionFromUV( uv );

        var stackDelta = DoesSpread() ? gameView.spreadCardDistance : gameView.stackedCardDistance;

        // Each card is lifted along the normal by its index times the chosen distance, so card 3
        // sits 3 × stackDelta off the surface point and later cards lie on top of earlier ones.
        retval.world += (stackDelta * indexForCard) * retval.normal;

        return retval;
    }

    /// <summary>
    /// Return the correct rotation for a card, when it is in a spread.
    /// </summary>
    /// <param name="card"></param>
    /// <returns></returns>
    public Quaternion GetRotationForCard(Card card)
    {
        var pos = GetPositionForCard(card);
        return GetRotationForCard(card, pos);
    }

    /// <summary>
    /// Return the correct rotation for a card, when it is in a spread.
    /// </summary>
    /// <param name="card">The card we're rotating</param>
    /// <param name="pos">The card's position</param>
    /// <returns></returns>
    public Quaternion GetRotationForCard( Card card, CardPosition pos )
    {
        // Face-up cards point forward along the normal and face-down cards point the opposite way,
        // which turns them over.
        if (card.IsVisible)
        {
            return Quaternion.LookRotation( pos.normal );
        }
        else
        {
            return Quaternion.LookRotation( -pos.normal );
        }
    }

    virtual protected bool DoesSpread()
    {
        return false;
    }

    /// <summary>
    /// Moves the drop zone to where the next card of the pile would be placed.
    /// </summary>
	public void UpdateDropZoneForPile()
    {
        // The child named DropZonePadding is looked up once and then cached. If it is missing, the
        // lookup repeats on every call and nothing moves.
        if (DropZone == null)
        {
            DropZone = transform.Find( "DropZonePadding" );
        }
        if (DropZone)
        {
            // Index Count is the slot the next card would take, so drops target the spot where
            // that card will land. The spread for this index reads only the flags below Count;
            // when called from UpdateCardPositions, those flags have just been refreshed.
            DropZone.position = GetPositionForCardOfIndex( this.Pile.Cards.Count ).world;
        }
    }

    /// <summary>
    /// Determine the Y coordinate of a card, based on the spread to be applied
    /// to its card in its pile.
    /// </summary>
    /// <param name="index">The index of a card or to-be card in our pile</param>
    /// <returns>The UV y offset from the pile's base point for the card</returns>
    private float UVYSpreadForCardWithIndex( int index )
    {
        if (!DoesSpread())
        {
            return 0.0f;
        }
        else
        {
            // Adds one offset for each card before this one, so card 0 always sits at the base
            // point and the cost grows with the index.
            float spread = 0.0f;
            for (int i = 0; i < index; i++)
            {
                if (cardVisibilityInStack[i])
                {
                    spread += gameView.visibleCardsSpreadOffset;
                }
                else
                {
                    spread += gameView.hiddenCardsSpreadOffset;
                }
            }
            return spread;
        }
    }


    private void UpdateCardVisibilityArray()
    {
        // Only the first Count flags are written; flags beyond the pile's current size keep their
        // older values.
        for (int i = 0; i < Pile.Cards.Count; i++)
        {
            Card card = Pile.Cards[ i ];
            cardVisibilityInStack[ i ] = card.IsVisible;
        }
    }

    public virtual void AnimateAllCardsInPileToRestingPositions( float animationDuration, float startTime )
    {
        foreach (Card card in Pile.Cards)
        {
            CardView cardView = deckView.GetCardView( card );
            // Every card in the pile starts at the same time and takes the same duration to reach
            // the resting place that UpdateCardPositions set.
            cardView.AnimateToRestingPosition( animationDuration, startTime, true );
        }
    }
}
