// The rules the jobs rest on: moves per pile, stock and waste, the text forms, undo log, deck.
using System;
using System.Linq;
using EvbeDex;
using Xunit;

/// <summary>
/// Tests the solitaire rules directly on SolitaireGame and Deck, with no scene, apart from the last
/// two tests, which start a session. Most cases build a game from its text form, where A gives the
/// draw count, S, W, T0–T6 and F0–F3 name stock, waste, tableaus and foundations, cards are rank
/// then suit letter, and a trailing - marks a face-down card. Each test then checks the result
/// through Serialize or the card flags.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Each layout is read against a fresh Deck, so card objects are never shared between tests.
    /// </summary>
    static SolitaireGame Game(string layout) => SolitaireGame.Deserialize(new Deck(), layout);
    /// <summary>
    /// Searches tableaus, foundations, stock and waste for the card whose text is the id; First
    /// throws when no pile holds it.
    /// </summary>
    static Card Card(SolitaireGame game, string id) =>
        game.Tableaus.Cast<PileOfCards>().Concat(game.Foundations).Append(game.Stock).Append(game.Waste).SelectMany(p => p.Cards).First(c => c.ToString() == id);

    [Theory]
    [InlineData("A=1|T0=13c|T1=12d", "12d", true)]   // red queen on black king
    [InlineData("A=1|T0=13c|T1=12s", "12s", false)]  // same colour
    [InlineData("A=1|T0=13c|T1=11d", "11d", false)]  // wrong rank
    [InlineData("A=1|T1=13h", "13h", true)]          // king to an empty tableau
    [InlineData("A=1|T0=5c|T1=12h", "12h", false)]   // only a king goes to an empty column
    [InlineData("A=1|T0=5c,4s|T1=3h-", "3h", false)] // a hidden card cannot move
    [InlineData("A=1|T0=1s", "1s", true)]            // ace to an empty foundation
    [InlineData("A=1|F0=1s|T0=2s", "2s", true)]      // next of the same suit
    [InlineData("A=1|F0=1s|T0=2h|T1=5c", "2h", false)]
    public void MovesFollowThePileRules(string layout, string card, bool canMove)
    {
        var game = Game(layout);
        Assert.Equal(canMove, game.CanAutoMoveCard(Card(game, card)));
    }

    [Fact]
    public void AutoMovePrefersTheFoundationThenCyclesTargetsAndFlipsTheUncoveredCard()
    {
        // 2h could go on 3c or 3s, but the foundation holding 1h wins; moving it uncovers the
        // face-down 4s, which is turned up and returned among the moved cards.
        var game = Game("A=1|F0=1h|T0=4s-,2h|T1=3c|T2=3s");
        var moved = game.AutoMoveCard(Card(game, "2h"));
        Assert.StartsWith("A=1|F0=1h,2h|", game.Serialize());
        Assert.Contains(Card(game, "4s"), moved);
        Assert.True(Card(game, "4s").IsVisible);

        game = Game("A=1|T0=5c|T1=4h|T2=5s|T3=9d");
        game.AutoMoveCard(Card(game, "4h"));
        Assert.Contains("T0=5c,4h", game.Serialize());
        // A second auto move of the same card moves it on to the next legal target, from 5c in T0
        // to 5s in T2.
        game.AutoMoveCard(Card(game, "4h"));
        Assert.Contains("T2=5s,4h", game.Serialize());
        var stuck = Game("A=1|T0=9d");
        // A card with no legal target makes AutoMoveCard throw an ApplicationException.
        Assert.Throws<ApplicationException>(() => stuck.AutoMoveCard(Card(stuck, "9d")));
    }

    [Theory]
    [InlineData(1, "S=1c-,2c-,3c-,4c-", "S=1c-,2c-,3c-|W=4c", 1)]
    [InlineData(3, "S=1c-,2c-,3c-,4c-", "S=1c-|W=4c,3c,2c", 3)]
    [InlineData(3, "S=1c-,2c-", "W=2c,1c", 2)]
    public void StockFlipsOneOrThreeAndTheWasteTurnsBack(int draw, string stock, string after, int flipped)
    {
        var game = Game("A=" + draw + "|" + stock);
        // Cards leave the stock from its end: with draw 3, 4c, 3c and 2c go to the waste in that
        // order; with only two cards left, 2 are flipped.
        Assert.Equal(flipped, game.FlipCardsFromStockToWaste());
        Assert.Contains(after, game.Serialize());
        while (game.CanFlipStockToWaste()) game.FlipCardsFromStockToWaste();
        Assert.True(game.CanFlipWasteToStock());
        game.FlipWasteToStock();
        // Turning the waste back restores the stock in its first order, after which the waste is
        // empty and cannot be turned back again.
        Assert.Contains("|" + stock, game.Serialize());
        Assert.False(game.CanFlipWasteToStock());
    }

    [Fact]
    public void TextFormsReadBackAndAMalformedOneIsRefused()
    {
        var deck = new Deck();
        deck.Shuffle();
        var game = SolitaireGame.CreateFromDeck(deck, 3);
        string text = game.Serialize();
        Assert.Equal(text, SolitaireGame.Deserialize(deck, text).Serialize());
        // Splitting on | , = leaves pile keys, the draw count and card tokens; only card tokens
        // start with a digit and are longer than one character ("A=3" leaves "3"), so 52 matches
        // means each card appears once.
        Assert.Equal(52, text.Split('|', ',', '=').Count(p => p.Length > 1 && char.IsDigit(p[0])));
        // An unknown pile key, rank 14 with suit q, and a piece with no = must each be refused.
        Assert.ThrowsAny<Exception>(() => SolitaireGame.Deserialize(deck, "X=1c"));
        Assert.ThrowsAny<Exception>(() => SolitaireGame.Deserialize(deck, "T0=14q"));
        Assert.ThrowsAny<Exception>(() => SolitaireGame.Deserialize(deck, "T0"));
    }

    [Fact]
    public void GameLogUndoesBackToTheStartAndSurvivesItsTextForm()
    {
        var deck = new Deck();
        var game = SolitaireGame.CreateFromDeck(deck, 1);
        var log = new GameLog(deck);
        var states = new System.Collections.Generic.List<string>();
        // The state is pushed before each flip, so after the text round trip the pops come back
        // newest first.
        for (int i = 0; i < 3; i++) { states.Add(game.Serialize()); log.PushState(game); game.FlipCardsFromStockToWaste(); }
        log = GameLog.Deserialize(deck, log.Serialize());
        for (int i = 2; i >= 0; i--) Assert.Equal(states[i], log.PopState().Serialize());
        Assert.True(log.IsEmpty());
    }

    [Fact]
    public void PuzzleIsSolvedWhenAllCardsShowAndFinishedWhenAllAreOnFoundations()
    {
        // Solved only needs every card face up; finished needs all 52 cards on the foundations.
        var solved = Game("A=1|F0=1c|T0=3c,2c");
        Assert.True(solved.PuzzleIsSolved());
        Assert.False(solved.IsFinished());
        Assert.False(Game("A=1|T0=3c-,2c").PuzzleIsSolved());
        Assert.True(Game("A=1|F0=1c,2c,3c,4c,5c,6c,7c,8c,9c,10c,11c,12c,13c|F1=1d,2d,3d,4d,5d,6d,7d,8d,9d,10d,11d,12d,13d|"
            + "F2=1s,2s,3s,4s,5s,6s,7s,8s,9s,10s,11s,12s,13s|F3=1h,2h,3h,4h,5h,6h,7h,8h,9h,10h,11h,12h,13h").IsFinished());
    }

    [Fact]
    public void DeckShufflesAllFiftyTwoCardsAndFindsThemById()
    {
        var deck = new Deck();
        var before = deck.Cards.Select(c => c.Id).ToList();
        deck.Shuffle();
        Assert.NotEqual(before, deck.Cards.Select(c => c.Id));
        Assert.Equal(before.OrderBy(x => x), deck.Cards.Select(c => c.Id).OrderBy(x => x));
        Assert.Same(deck.Cards[5], deck.GetCardById(deck.Cards[5].Id));
        // Reading a card from text also sets its visibility from the trailing -.
        Assert.True(deck.FindAndUpdateCardFromString("12h").IsVisible);
        Assert.False(deck.FindAndUpdateCardFromString("12h-").IsVisible);
    }

    [Fact]
    public void DeckViewStacksEachCardOnceInItsOwnPlace()
    {
        Session.Fresh();
        Session.Load(Scenes.Game);
        var deck = Program.Find("Deck").transform;
        var heights = Enumerable.Range(0, deck.childCount).Select(i => deck.GetChild(i))
            .Where(t => t.GetComponent<CardView>() != null).Select(t => t.localPosition.z).ToList();
        Assert.Equal(52, heights.Distinct().Count());
        float distance = Session.View.GetComponent<DeckView>().stackedCardDistance;
        // The 52 distinct heights run from −distance to −52 × distance, so the card at index i
        // sits at −(i + 1) × distance.
        Assert.Equal(new[] { -52 * distance, -distance }, new[] { heights.Min(), heights.Max() });
    }

    [Fact]
    public void ErrorCheckingTrackerCatchesMisuseThroughTheMultiTracker()
    {
        Session.Fresh();
        Tracking.RegisterTracker(new ErrorCheckingTracker());
        Tracking.RegisterTracker(new ErrorCheckingTracker());
        var e = Tracking.Track("a").AddParameter("x", 1);
        // Adding the same parameter twice throws through the multi tracker as well as from a lone
        // checker.
        Assert.Throws<ErrorCheckingTracker.Failure>(() => e.AddParameter("x", 2));
        e.Submit();
        e.Submit();              // the multi tracker logs each tracker's failure and goes on
        Tracking.Track("b");
        Tracking.Track("c").Submit();
        Assert.Throws<ErrorCheckingTracker.Failure>(() => new ErrorCheckingTracker().Track("c").AddParameter("y", "1").AddParameter("y", "2"));
        var checker = new ErrorCheckingTracker();
        checker.Track("d");
        // A lone checker refuses a new event while the previous one is still unsubmitted.
        Assert.Throws<ErrorCheckingTracker.Failure>(() => checker.Track("e"));
    }
}
