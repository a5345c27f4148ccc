/*
 * Shows the waste layout matching the draw amount by turning on one of two assigned objects.
 */
using UnityEngine;

public class WastePileSelector : MonoBehaviour
{

    public GameObject singleCardDrawPile;
    public GameObject threeCardDrawPile;
    
    void Start()
    {
        if(singleCardDrawPile == null || threeCardDrawPile == null)
        {
            Debug.LogError("Both single card draw pile and three card draw pile has to be assigned to WastePileSelector to correctly choose waste for game");
        }
    }

    /// <summary>
    /// Only 1 or 3 activate a layout; any other amount deactivates both and logs an error.
    /// </summary>
    public void SelectPile(int amountOfCards)
    {
        singleCardDrawPile.SetActive(amountOfCards == 1);
        threeCardDrawPile.SetActive(amountOfCards == 3);

        if (amountOfCards != 1 && amountOfCards != 3)
        {
            Debug.LogError("Unhandled amount of cards in SelectPile in WastePileSelector. Give us 1 or 3");
        }
    }
}
