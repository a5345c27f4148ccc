/*
 * Lays out the model's waste pile without spreading. In one-card draw it uses the base layout. In
 * three-card draw it fans the top cards sideways in surface UV space, maps that point to the world
 * through the PlacementSurface, and lifts the top three cards off the surface.
 */
using UnityEngine;

public class WasteView : PileView
{
    protected override PileOfCards GetPileFromGame(SolitaireGame game)
    {
        return game.Waste;
    }

    protected override bool DoesSpread()
    {
        return false;
    }

    protected override CardPosition GetPositionForCardOfIndex(int indexForCard)
    {
        if(gameView.SolitaireGame.AmountOfCardsToDraw == 1)
        {
            return base.GetPositionForCardOfIndex(indexForCard);
        }

        Vector2 point = basePoint;
        float xDiff = XDiffForCardWithIndex(indexForCard);
        point.x += xDiff;

        if(point.y <= 0)
        {
            point.y = 0.00001f;  
        }

        CardPosition pos = gameView.PlacementSurface.GetPositionFromUV(point);
        float zDiff = ZDiffForCardWithIndex(indexForCard);
        // The lift follows the surface normal, so cards stack away from the surface whatever its
        // orientation.
        pos.world += zDiff * pos.normal;
        return pos;
    }



    /// <summary>
    /// Cards up to index count−4 step by 0.001; each of the top three adds 0.0075, plus 0.0025
    /// once. With 6 cards: index 2 gets 0.002, index 3 gets 0.002 + 0.0075 + 0.0025 = 0.012, and
    /// index 5 gets 0.027.
    /// </summary>
    private float ZDiffForCardWithIndex(int indexForThisCard)
    {
        float zDistSmall = 0.001f;
        float zDistLarge = 0.0075f;
        float zDistExtraSize = 0.0025f;

        int threeCardAsTheFourthCardInWaste = gameView.SolitaireGame.Waste.Cards.Count - 4;
        int indexForOverLowerThanThreeCardLength = Mathf.Max(0, indexForThisCard - threeCardAsTheFourthCardInWaste);
        int indexOfCardsOnWaste = Mathf.Max(0, indexForThisCard - indexForOverLowerThanThreeCardLength);

        float zValue = zDistSmall * indexOfCardsOnWaste + indexForOverLowerThanThreeCardLength * zDistLarge;

        if (indexForOverLowerThanThreeCardLength > 0)
        {
            zValue += zDistExtraSize;
        }

        return zValue;
    }

    /// <summary>
    /// Fans at most the last three cards, by 0.02 in U: the top card gets 0.04, the next 0.02, the
    /// rest 0. With two cards the top card gets 0.02, and a single card gets no offset.
    /// </summary>
    private float XDiffForCardWithIndex(int index)
    {
        int count = gameView.SolitaireGame.Waste.Cards.Count;
        if (count < 0)
        {
            return 0f;
        }
        float diff = 0.02f;

        float xDiff;

        switch (count)
        {
            case 1:
                xDiff = 0;
                break;

            case 2:
                bool lastCard = index == count - 1;
                if (lastCard)
                {
                    xDiff = diff;
                }
                else
                {
                    xDiff = 0;
                }
                break;

            default:
                if (index == count - 1)
                {
                    xDiff = diff * 2;
                }
                else if (index == count - 2)
                {
                    xDiff = diff;
                }
                else
                {
                    xDiff = 0f;
                }

                break;
        }
        return xDiff;
    }

    /// <summary>
    /// Animates every waste card from the given start time, with the last argument false.
    /// </summary>
    public override void AnimateAllCardsInPileToRestingPositions(float animationDuration, float startTime)
    {
        foreach (Card card in Pile.Cards)
        {
            CardView cardView = deckView.GetCardView(card);
            cardView.AnimateToRestingPosition(animationDuration, startTime, false);
        }
    }

}
