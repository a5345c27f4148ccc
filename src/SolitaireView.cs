/*
 * Connects a SolitaireGame model to the scene's pile and card views, and turns each player action
 * into a model change plus card animations. Awake gathers every child PileView, hands it this
 * controller and groups it by its exact runtime type. StartGame or ResumeGame must then supply the
 * model before Start, which lays out the cards and either plays the deal or snaps the cards into
 * place. Each action (AutoMove, FlipStock, FlipWaste) first pushes the current model onto the
 * GameLog so Undo can pop it back, then asks the piles to recompute their targets and animates the
 * affected card views. The draw mode and card style are kept in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SolitaireView : MonoBehaviour, CardViewAnimationListener
{
    // State
    SolitaireGame game;
    /// <summary>
    /// Every child PileView, in GetComponentsInChildren order; layout and dealing iterate over it
    /// in this order.
    /// </summary>
    List<PileView> allPiles;
    /// <summary>
    /// Keyed by exact runtime type, so typeof(WasteView) finds only piles whose class is exactly
    /// WasteView; code here always uses the first entry of a list, and a missing type throws on
    /// lookup.
    /// </summary>
    Dictionary<System.Type, List<PileView>> pilesByType;
    DeckView deckView;
    /// <summary>
    /// True after StartGame and false after ResumeGame; Start reads it to choose between the deal
    /// animation and snapping cards to rest.
    /// </summary>
    bool newGame;

    /// <summary>
    /// Set by Undo and cleared by every other action; the animation-finished callback reads it.
    /// </summary>
    bool LastActionWasUndo;

    // Undo
    GameLog gameLog;

    // View configurations. Set by the editor
    [Tooltip("Distance between two cards in a stack")]
    public float stackedCardDistance = 0.0005f;
    [Tooltip("Distance between two cards when spread")]
    public float spreadCardDistance = 0.005f;
    [Tooltip("Distance in V coordinates between visible spread cards")]
    public float visibleCardsSpreadOffset = 0.05f;
    [Tooltip("Distance in UB coordinates between hidden spread cards")]
    public float hiddenCardsSpreadOffset = 0.01f;

    [Tooltip("A delayed flip waits for the three cards behind to slide to waste before flipping three new")]
    public bool delayedThreeCardFlip = true;

    public float delayBetweenCardsWhileDealing = 0.05f;
    public float dealingAnimationDuration = 0.7f;
    public float flipAnimationDuration = 0.3f;
    public float flipWasteDelayBetweenCards = 0.02f;
    public float timeBeforeFlippingTableauCard = 0.3f;
    public float flipOnTableauDuration = 0.2f;
    public float moveDuration = 0.2f;
    public float undoAnimationDuration = 0.35f;

    // Config

    static string shouldStartWithThreeCardDrawPrefKey = "threeCardDraw";
    /// <summary>
    /// Stored as 1 or 0; a missing key reads as false, so one-card draw is the default.
    /// </summary>
    public static bool ShouldStartGameWithThreeCardDraw
    {
        set { PlayerPrefs.SetInt(shouldStartWithThreeCardDrawPrefKey, value ? 1 : 0); }
        get { return (PlayerPrefs.HasKey(shouldStartWithThreeCardDrawPrefKey) ? (PlayerPrefs.GetInt(shouldStartWithThreeCardDrawPrefKey) == 1) : false); }
    }

    static string cardStylePrefKey = "cardStyle";

    /// <summary>
    /// A missing key reads as style 0.
    /// </summary>
    public static int CurrentCardStyle
    {
        set { PlayerPrefs.SetInt(cardStylePrefKey, value); }
        get { return (PlayerPrefs.HasKey(cardStylePrefKey) ? (PlayerPrefs.GetInt(cardStylePrefKey)) : 0); }
    }

    /// <summary>
    /// An id for the current game mode
    /// </summary>
    public static string GameModeName
    {
        get
        {
            return ShouldStartGameWithThreeCardDraw ? "three_cards" : "one_card";
        }
    }

    /// <summary>
    /// Runs before this object's Start, so every pile knows its GameView and the type lookup is
    /// filled before any layout or action uses them.
    /// </summary>
    void Awake()
    {
        deckView = gameObject.GetComponent<DeckView>();

        allPiles = new List<PileView>();
        pilesByType = new Dictionary<System.Type, List<PileView>>();
        PileView[] piles = gameObject.GetComponentsInChildren<PileView>();
        
        foreach (PileView pw in piles)
        {
            pw.GameView = this;
            System.Type type = pw.GetType();
            if (pilesByType.ContainsKey(type))
            {
                pilesByType[type].Add(pw);
            }
            else
            {
                pilesByType[type] = new List<PileView> { pw };
            }
            allPiles.Add(pw);
        }
    }

    public GameLog GameLog { get { return gameLog; } }

    public SolitaireGame SolitaireGame
    {
        get { return game; }
    }

    public PlacementSurface PlacementSurface
    {
        get { return GetComponentInChildren<PlacementSurface>(); }
    }

    public void StartRandomGame()
    {
        // Reads the stored preference at each call, so true gives a game that flips 3 cards per
        // stock flip.
        int amountOfCardsToDraw = ShouldStartGameWithThreeCardDraw ? 3 : 1;
        StartGame(SolitaireGame.CreateFromDeck(deckView.Deck, amountOfCardsToDraw));
    }

    /// <summary>
    /// Replaces the undo history with a fresh GameLog; the deal animation itself waits until Start.
    /// </summary>
    public void StartGame(SolitaireGame game)
    {
        SolitaireTracking.TrackNewGame();
        this.game = game;
        gameLog = new GameLog(deckView.Deck);
        newGame = true;
    }

    /// <summary>
    /// Keeps the supplied log so earlier moves stay undoable; Start will snap cards instead of
    /// dealing.
    /// </summary>
    public void ResumeGame(SolitaireGame game, GameLog gameLog)
    {
        this.game = game;
        this.gameLog = gameLog;
        newGame = false;
    }

    void Start()
    {
        // Piles must compute targets from the model first, so the deal or the snap below has
        // positions to move to.
        UpdateCardPositions();
        ShowPlaces();

        // Registers for the all-animations-finished callback; OnDestroy removes the registration.
        CardView.AddCardViewAnimationListener(this);

        if (newGame)
        {
            GetComponent<SoundManager>().PlayStartDeal();
            // Scheduled 49 dealing delays from now: with the default 0.05 s that is 2.45 s.
            GetComponent<SoundManager>().PlayThreeCardDrawIsStartingAfterDelay(49f * delayBetweenCardsWhileDealing);
            StartDealAnimation();
        }
        else
        {
            MoveCardsToRestingPositions();
        }
    }

    public void PlaySound(AudioClip clip, Vector3 position)
    {
        if (clip != null)
        {
            AudioSource.PlayClipAtPoint(clip, position);
        }
    }

    void Update()
    {
        CheckKeyboardForCheats();

        // Checked every frame; once the model reports finished, a win is tracked and GameState
        // switches to its finished state.
        if (game.IsFinished())
        {
            SolitaireTracking.TrackWinGame();
            Debug.Log("Game is finished");
            GetComponent<GameState>().SwitchToFinished();
        }
    }

    /// <summary>
    /// Debug keys: W, Q, E and 3 replace the model with a fixed layout parsed by
    /// SolitaireGame.Deserialize, while 1 and 2 move the last card between the first waste pile and
    /// the first tableau pile directly in the piles' lists. Each then recomputes targets and snaps
    /// every card without animation. None of these pushes to the GameLog, so Undo returns to the
    /// last logged state before them.
    /// </summary>
    void CheckKeyboardForCheats()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            Debug.Log("Force win");
            game = SolitaireGame.Deserialize(deckView.Deck,
                        "F0=1c,2c,3c,4c,5c,6c,7c,8c,9c,10c,11c,12c,13c|F1=1d,2d,3d,4d,5d,6d,7d,8d,9d,10d,11d,12d,13d|"
                     +  "F2=1s,2s,3s,4s,5s,6s,7s,8s,9s,10s,11s,12s,13s|F3=1h,2h,3h,4h,5h,6h,7h,8h,9h,10h,11h,12h|T0=13h");
            
            UpdateCardPositions();
            MoveCardsToRestingPositions();
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            Debug.Log("Getting screenshot layout");
            game = SolitaireGame.Deserialize(deckView.Deck,
                        "T0=13c|T1=11d-,12d|T2=2d-,12h-,11s|T3=13h-,12s-,11h-,10h|T4=5h-,4s-,3h-,2s-,9c|"
                     +  "T5=5d-,4c-,3d-,2c-,9d-,8d|T6=5s-,4h-,3s-,2h-,9s-,8h-,7s|"
                     +  "F0=1c|F1=1d|F2=1s|F3=1h"
                     +  "|S=7h-,5c-,11c-,10d-,7c-,6d-,4d-,3c-,2d-,13d-,12c-,10c-,8c-,7d-,6c-,6h-,10s-,9h-,8s-,6s-|W=13s");

            UpdateCardPositions();
            MoveCardsToRestingPositions();
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            Debug.Log("Force puzzle complete");
            game = SolitaireGame.Deserialize(deckView.Deck,
                        "T0=13c,12d,11c,10d,9c,8d,7c,6d,5c,4d,3c,2d,1c|" +
                        "T1=13d,12c,11d,10c,9d,8c,7d,6c,5d,4c,3d,2c,1d|" +
                        "T2=13s,12h,11s,10h,9s,8h,7s,6h,5s,4h,3s,2h,1s|" +
                        "T3=13h,12s,11h,10s,9h,8s|" +
                        "T4=5h,4s,3h,2s,1h" +
                        "|S=7h-,6s-");
            
            UpdateCardPositions();
            MoveCardsToRestingPositions();
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        { 
            game = SolitaireGame.Deserialize(deckView.Deck,
                    "T0=13c,12d,11c,10d,9c,8d,7c,6d,5c,4d,3c,2d,1c,13d,12c,11d,10c,9d,8c,7d,6c|" +
                    "W=13h-,13s,11s,10h,9s,8h,7s,6h,5s,4h,3s,2h,1s,12s,11h,10s,9h,8s,5h,4s,3h,2s,1h|"+
                    "S=7h-,6s-,5d-,4c-,3d-,2c-,1d-,12h-");
            
            UpdateCardPositions();
            MoveCardsToRestingPositions();
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            List<Card> cards = pilesByType[typeof(WasteView)][0].Pile.Cards;
            Card card = cards[cards.Count - 1];
            cards.RemoveAt(cards.Count - 1);
            pilesByType[typeof(TableauView)][0].Pile.Cards.Add(card);
            UpdateCardPositions();
            MoveCardsToRestingPositions();
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            List<Card> cards = pilesByType[typeof(TableauView)][0].Pile.Cards;
            Card card = cards[cards.Count - 1];
            cards.RemoveAt(cards.Count - 1);
            pilesByType[typeof(WasteView)][0].Pile.Cards.Add(card);
            UpdateCardPositions();
            MoveCardsToRestingPositions();
        }
    }

    /// <summary>
    /// The editor calls this when an inspector value changes; re-laying out the cards makes spacing
    /// tweaks show at once. The guard skips it while the component is not active and enabled, and
    /// outside play mode, where Awake has not set up the piles and deck view.
    /// </summary>
    void OnValidate()
    {
        if (isActiveAndEnabled && Application.isPlaying)
        {
            UpdateCardPositions();
            MoveCardsToRestingPositions();
        }
    }

    /// <summary>
    /// Asks every pile to recompute its cards' positions from the current model; callers follow it
    /// with a snap or an animation.
    /// </summary>
    public void UpdateCardPositions()
    {
        foreach (PileView pile in allPiles)
        {
            pile.UpdateCardPositions();
        }
    }

    /// <summary>
    /// Moves all the cards to their resting position, without any transition
    /// Handy for Instantiate of the scene.
    /// </summary>
    void MoveCardsToRestingPositions()
    {
        foreach (KeyValuePair<Card, CardView> pair in deckView.CardViews)
        {
            pair.Value.MoveToRestingPosition();
        }
    }

    /// <summary>
    /// Each card starts one delayBetweenCardsWhileDealing after the previous one, the first one
    /// delay after now: with 0.05 s, the tenth card starts 0.5 s in.
    /// </summary>
    void StartDealAnimation()
    {
        List<CardView> animationQueue = animationQueueForStart();
        // Must run on the final queue order, since it takes the queue's last three cards.
        RearrangeCardsToIncludeThreeCardSwitchers(animationQueue);

        // Move all cards to resting positions and start animation above
        // the table.
        float startTime = Time.time;
        foreach (CardView cardView in animationQueue)
        {
            startTime += delayBetweenCardsWhileDealing;
            cardView.InitiateStartGameAnimation(startTime, dealingAnimationDuration);
        }
    }

    /// <summary>
    /// Builds the deal order row by row: the first card of each tableau pile, then the second card
    /// of those that have one, and so on for the first seven rows. All cards of the other piles
    /// follow, in allPiles order. Tableau piles of 1 to 7 cards put 28 tableau cards ahead of the
    /// rest.
    /// </summary>
    public List<CardView> animationQueueForStart()
    {
        List<CardView> queue = new List<CardView>();

        List<PileView> tableauPiles = pilesByType[typeof (TableauView)];

        for (int i = 0; i < 7; i++)
        {
            foreach(PileView pile in tableauPiles)
            {
                if(pile.Pile.Cards.Count > i)
                {
                    Card card = pile.Pile.Cards[i];
                    queue.Add(deckView.GetCardView(card));
                }
            }
        }

        foreach(PileView pile in allPiles)
        {
            if(pile is TableauView)
            {
                continue;
            }

            foreach(Card card in pile.Pile.Cards)
            {
                queue.Add(deckView.GetCardView(card));
            }
        }
        return queue;
    }

    /// <summary>
    /// Needs at least three queued cards. The arguments reach ReplaceCardsInOrder's (topCard,
    /// middleCard, bottomCard) parameters in this order, so the queue's last card takes the pose of
    /// the replacer's cards[0] and the third-last card takes that of cards[2].
    /// </summary>
    public void RearrangeCardsToIncludeThreeCardSwitchers(List<CardView> animationQueue)
    {
        int lastIndex = animationQueue.Count;
        GameObject top = animationQueue[lastIndex - 1].gameObject;
        GameObject middle = animationQueue[lastIndex - 2].gameObject;
        GameObject bottom = animationQueue[lastIndex - 3].gameObject;
        GetComponentInChildren<ThreeCardSwitchCardReplacer>().ReplaceCardsInOrder(bottom, middle, top);
    }

    /// <summary>
    /// Logs the state before the model moves the card, then animates every card the model reports
    /// as moved. A reported card that is already at rest did not change place, so it gets a
    /// delayed, shorter flip with a matching delayed sound. The other cards slide for moveDuration
    /// with start time 0.
    /// </summary>
    public void AutoMove(PileView pileView, CardView cardView)
    {
        LastActionWasUndo = false;

        GetComponent<SoundManager>().PlayMove(cardView.transform);

        gameLog.PushState(game);

        List<Card> movedCards = game.AutoMoveCard(cardView.Card);
        UpdateCardPositions();

        
        foreach (Card card in movedCards)
        {
            CardView movedCardView = deckView.GetCardView(card);
            float startTime = 0;
            float duration = moveDuration;

            if (movedCardView.IsAtRestingPosition())
            { // It's a card that is already resting, it's time to flip it
                startTime = Time.time + timeBeforeFlippingTableauCard;
                duration = flipOnTableauDuration;

                GetComponentInParent<SoundManager>().PlayFlipCardWithDelay(movedCardView.transform, timeBeforeFlippingTableauCard);
            }
            movedCardView.AnimateToRestingPosition(duration, startTime, true);
        }

        // When the action came through the waste pile, every remaining waste card re-slides, since
        // WasteView's offsets depend on the waste count.
        if(pileView is WasteView)
        {
            pileView.AnimateAllCardsInPileToRestingPositions(moveDuration, Time.time);
        }
    }

    /// <summary>
    /// UndoButton checks this before calling Undo, which pops the log without checking it.
    /// </summary>
    public bool CanUndo()
    {
        return !gameLog.IsEmpty();
    }

    /// <summary>
    /// Restores the previous model and animates every card to its restored position, not only the
    /// cards that changed.
    /// </summary>
    public void Undo()
    {
        EvbeDex.Tracking.Track("play_undo").Submit();

        LastActionWasUndo = true;

        game = gameLog.PopState();

        UpdateCardPositions();

        foreach (KeyValuePair<Card, CardView> pair in deckView.CardViews)
        {
            var cardView = pair.Value;
            cardView.AnimateToRestingPosition(undoAnimationDuration, Time.time, true);
        }

    }

    /// <summary>
    /// Logs the state, flips cards from stock to waste in the model, then times each waste card's
    /// animation. In one-card draw the whole waste moves at once. In three-card draw the newly
    /// flipped cards start staggered, the three cards beneath them slide under, and older cards
    /// move at once. Example: 6 cards in the waste after flipping 3 gives the new cards i = 3, 4, 5
    /// starts of 0, 0.1 and 0.2 s, plus flipAnimationDuration when delayed flip is on.
    /// </summary>
    public void FlipStock()
    {
        LastActionWasUndo = false;
        gameLog.PushState(game);

        int amountFlipped = game.FlipCardsFromStockToWaste();
        
        PileView waste = pilesByType[typeof(WasteView)][0];

        GetComponent<SoundManager>().PlayFlipStock();
        waste.UpdateCardPositions();

        int amountInWaste = game.Waste.Cards.Count;

        bool isThreeCardDraw = game.AmountOfCardsToDraw > 1;
        // True when the stock held fewer than three cards; the previous top three then skip the
        // slide-under timing and start at once.
        bool isFewerThanThree = isThreeCardDraw && amountFlipped < 3;

        for (int i = 0; i < amountInWaste; i++)
        {
            Card card = game.Waste.Cards[i];
            CardView cardView = deckView.GetCardView(card);

            float delayBetweenCards = 0.1f;

            float startTime = 0;
            // Passed as AnimateToRestingPosition's last argument: true for freshly flipped cards
            // and in one-card draw, false for every other card.
            bool lastActionWasFlipThree = true;
            float animationDuration = 0f;
            
            if (!isThreeCardDraw)
            {
                startTime = Time.time;
                lastActionWasFlipThree = true;
                animationDuration = flipAnimationDuration;
            }
            else if (isThreeCardDraw && i > amountInWaste - 1 - amountFlipped)
            {
                // Only the last amountFlipped cards land here. 0.1 × (3 − (n − i)) gives the top
                // card 0.2 s, the next 0.1 s and the third 0 s, so the deepest new card moves
                // first.
                startTime = Time.time + delayBetweenCards * (3 - (amountInWaste - i));

                // With more than five cards an older group of three exists; under delayed flip
                // that group starts at once, and the new cards wait one flipAnimationDuration for
                // it.
                if (delayedThreeCardFlip && amountInWaste > 5)
                {
                    startTime += flipAnimationDuration;
                }
                lastActionWasFlipThree = true;
                animationDuration = flipAnimationDuration;
            }
            else if (isThreeCardDraw && i > amountInWaste - 1 - (3+3) && !isFewerThanThree)
            { 
                // This is a card that needs to wait for the other ones to slide away
                float amountAfterThreeInBoardPile = amountInWaste - i - 3;
                // For the three cards below the new ones, amountAfter is 1, 2 and 3 from the
                // highest down (i = n−4, n−5, n−6), so amountBefore is 2, 1 and 0; only the middle
                // card, at 1, takes the 3.0 correction.
                float amountBeforeThreeInBoardPile = 3f - amountAfterThreeInBoardPile;

                float delayThreeInBoardPileCorrection = 2.15f; // This was hand checked to make it seem right.
                if (amountBeforeThreeInBoardPile == 1)
                {
                    delayThreeInBoardPileCorrection = 3f; // This was hand checked to make it seem right.
                }

                if (delayedThreeCardFlip)
                {
                    startTime = Time.time;
                }
                else
                {
                    // Without delayed flip the three cards cascade: i = n−4 waits 0.1 × 2.15 × 2 =
                    // 0.43 s, i = n−5 waits 0.1 × 3 × 1 = 0.3 s, and i = n−6 starts at once.
                    startTime = Time.time + delayBetweenCards * delayThreeInBoardPileCorrection * (3 - (amountInWaste - i - 3));
                }
                lastActionWasFlipThree = false;
                animationDuration = flipAnimationDuration;
            }
            else if (isThreeCardDraw) 
            {
                //This is a card that's supposed to be resting in the last three
                startTime = Time.time;
                lastActionWasFlipThree = false;
                animationDuration = flipAnimationDuration;
            }

            cardView.AnimateToRestingPosition(animationDuration, startTime, lastActionWasFlipThree);
        }

    }

    /// <summary>
    /// Returns every waste card to the stock in the model, then staggers the stock cards by
    /// flipWasteDelayBetweenCards, the first one delay after now, each moving for 0.5 s. The sound
    /// gets the span until the last card lands: 20 cards at 0.02 s finish 0.4 + 0.5 = 0.9 s after
    /// now.
    /// </summary>
    public void FlipWaste()
    {
        LastActionWasUndo = false;
        gameLog.PushState(game);

        game.FlipWasteToStock();
        
        PileView stock = pilesByType[typeof(StockView)][0];
        stock.UpdateCardPositions();

        float animationDuration = 0.5f;
        float lastCardStartTime = Time.time;
        foreach (Card card in stock.Pile.Cards)
        {
            lastCardStartTime += flipWasteDelayBetweenCards;
            CardView cardView = deckView.GetCardView(card);
            cardView.AnimateToRestingPosition(animationDuration, lastCardStartTime, true);
        }

        float startTime = Time.time;
        float endTime = animationDuration + lastCardStartTime; // Time for final card to animate
        float totalAnimationDuration = endTime - startTime;
        GetComponent<SoundManager>().PlayFlipWaste(totalAnimationDuration);
    }

    /// <summary>
    /// Activates the waste layout matching the draw amount before the pile places fade in.
    /// </summary>
    private void ShowPlaces()
    {
        GetComponentInChildren<WastePileSelector>().SelectPile(game.AmountOfCardsToDraw);
        GetComponent<PlaceVisibilityModifier>().FadeIn();
    }

    /// <summary>
    /// Fires once all card animations have finished. An empty waste with cards still in stock
    /// triggers an automatic FlipStock, which pushes its own undo state. This is skipped after an
    /// undo, so restoring an empty waste does not flip the stock again at once.
    /// </summary>
    void CardViewAnimationListener.AllCardViewsHaveFinishedAnimating()
    {
        if (game.Waste.Cards.Count == 0 && game.Stock.Cards.Count > 0 && !LastActionWasUndo)
        {
            FlipStock();
        }
    }

    /// <summary>
    /// Balances the listener registration made in Start.
    /// </summary>
    void OnDestroy()
    {
        CardView.RemoveCardViewAnimationListener(this);
    }
}
