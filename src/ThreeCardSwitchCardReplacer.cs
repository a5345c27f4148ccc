/*
 * Holds placeholder cards and moves given card objects onto their poses, destroying each
 * placeholder; Start applies the stored card style to the placeholders.
 */
using UnityEngine;

public class ThreeCardSwitchCardReplacer : MonoBehaviour
{
    
    public GameObject[] cards;
    
    void Start()
    {
        changeStyles(SolitaireView.CurrentCardStyle);
    }

    /// <summary>
    /// Pairs topCard with cards[2], middleCard with cards[1] and bottomCard with cards[0].
    /// </summary>
    public void ReplaceCardsInOrder(GameObject topCard, GameObject middleCard, GameObject bottomCard)
    {
        Replacer(cards[2], topCard);
        Replacer(cards[1], middleCard);
        Replacer(cards[0], bottomCard);
    }

    /// <summary>
    /// Copies the world rotation and position, then destroys the placeholder, which Unity does at
    /// the end of the frame.
    /// </summary>
    private void Replacer(GameObject originalObject, GameObject replacementObject)
    {
        replacementObject.transform.rotation = originalObject.transform.rotation;
        replacementObject.transform.position = originalObject.transform.position;
        Destroy(originalObject);
    }

    public void changeStyles(int cardStyle)
    {
        foreach (GameObject card in cards)
        {
            card.GetComponent<CardView>().ChangeStyle(cardStyle);
        }
    }
}
