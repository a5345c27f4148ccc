/*
 * Builds a view for every card of a shuffled Deck, maps each Card to its CardView, and stacks the
 * views at InitialDeckPositionObject in deal order. MakeAnimationQueue gives that order: the seven
 * tableau columns dealt row by row, then the remaining cards. ChangeCardStyles reuses the same
 * order to store the style and restyle the views.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeckView : MonoBehaviour {

	public GameObject cardTemplate;
	public GameObject InitialDeckPositionObject;
	private Dictionary<Card, CardView> cardViews;

	[Tooltip("Distance between two cards in the stack")]
	public float stackedCardDistance = 0.0005f;

	Deck deck = new Deck();

	public Deck Deck
	{
		get
		{
			return deck;
		}
	}

	public Dictionary<Card, CardView> CardViews
	{
		get
		{
			return cardViews;
		}
	}

	void Start () {
		deck.Shuffle();
		cardViews = new Dictionary<Card, CardView>();
		CreateCardObjects();
		ChangeCardStyles(SolitaireView.CurrentCardStyle);
	}

	public CardView GetCardView(Card card) {
		return this.cardViews[card];
	}

	void CreateCardObjects() {
		// Create cards and put them all together at
		// the start of the game
		foreach (Card card in deck.Cards)
		{
			GameObject cardObject = GameObject.Instantiate(cardTemplate);
			
			cardObject.SetActive(true);
			cardObject.name = "Card" + card.Id;

			cardObject.transform.parent = transform;

			CardView cardView = cardObject.GetComponent<CardView>();
			cardView.SetCard(card);

			cardViews[card] = cardView;
		}

		PositionCardsForStart();
	}

	List<CardView> MakeAnimationQueue() {
		// Column c holds c + 1 cards starting at this deck index, so the first row takes deck
		// cards 0, 1, 3, 6, 10, 15, 21 and the second row 2, 4, 7, 11, 16, 22.
		int[] firstCardInColumn = new int[] { 0, 1, 3, 6, 10, 15, 21 };
		List<CardView> cardQueue = new List<CardView>();

		int lastCardInDealt = 0;

		for (int startRow = 0; startRow <= 6; ++startRow) {
			for (int column = startRow; column <= 6; ++column) {
				int index = firstCardInColumn[column] + startRow;
				lastCardInDealt = index;
				Card c = this.Deck.Cards[index];
				CardView cardView = GetCardView(c);
				cardQueue.Add(cardView);
			}
		}

		// The remaining cards follow the dealt ones in deck order.
		List<Card> leftOverCards = deck.Cards.GetRange(lastCardInDealt + 1, deck.Cards.Count - lastCardInDealt - 1);
		foreach (var c in leftOverCards)
		{
			cardQueue.Add(GetCardView(c));
		}
		return cardQueue;
	}

	void PositionCardsForStart() {
		List<CardView> cardQueue = MakeAnimationQueue();

		int i = 0;
		foreach (CardView view in cardQueue) {
			GameObject cardGameObject = view.gameObject;
			Transform transform = cardGameObject.GetComponent<Transform>();
			
			transform.parent = InitialDeckPositionObject.transform;

			transform.localRotation = Quaternion.identity;
			// Cards earlier in the queue sit farther along Vector3.back; with the default distance
			// the first sits at z -0.026 and each next one 0.0005 closer.
			transform.localPosition = Vector3.back * (52 - i) * this.stackedCardDistance;
			++i;
		}
	}

	public void ChangeCardStyles(int cardStyle)
	{
		SolitaireView.CurrentCardStyle = cardStyle;
		List<CardView> cardQueue = MakeAnimationQueue();
		foreach (CardView view in cardQueue) {
			view.ChangeStyle(cardStyle);
		}
	}
}
