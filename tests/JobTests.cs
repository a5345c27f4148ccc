// One short test per job, run through the scenes the start builds.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from Session.Fresh and then drives the game only through scene loads, gaze
/// selections, key presses, controller input and broadcast lifecycle messages. It checks results on
/// the live SolitaireGame, on its serialized text in Session.Game, on PlayerPrefs, on scene objects
/// and on the recorded audio, animator and web-server calls. Tests that check what a session leaves
/// behind pass the first session's persistentDataPath into the next Session.Fresh, so the next
/// session reads the same PlayerPrefs file and caches.
/// </summary>
public class JobTests
{
    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 3)]
    public void NewGameDealsAndFlipsWithTheChosenDraw(bool threeCards, int drawn)
    {
        Session.Fresh();
        Session.NewGame(threeCards);
        var game = Session.View.SolitaireGame;
        Assert.True(Session.State.IsPlaying);
        Assert.Equal(drawn, game.AmountOfCardsToDraw);
        // The waste already holds one draw's worth of cards, so starting a new game also flips
        // once from the stock: 1 card for single draw, 3 for triple draw.
        Assert.Equal(drawn, game.Waste.Cards.Count);
        // This is the Klondike deal, where column n gets n cards: 1+2+…+7 = 28 dealt, which leaves
        // 24 for stock and waste.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, game.Tableaus.Select(t => t.Cards.Count));
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, false)]
    [InlineData(true, true)]
    public void GazeOrTriggerAutoMovesACardAndUndoTakesItBack(bool trigger, bool leftHanded)
    {
        Session.Fresh();
        Session.NewGame();
        Session.Key(KeyCode.Q);
        string before = Session.Game;
        if (trigger)
        {
            // A left-handed player with both controllers aims with the left one.
            if (leftHanded) OVRInput.dominantHand = OVRInput.Handedness.LeftHanded;
            // The right remote is always connected, and in the left-handed case the left one is
            // connected as well, so the test can check that the dominant hand decides which
            // controller aims.
            OVRInput.connected = OVRInput.Controller.RTrackedRemote | (leftHanded ? OVRInput.Controller.LTrackedRemote : 0);
            Program.Run(0.1f);
            Program.Gaze("Card12d");
            // Turning the right hand to look up, away from the card, means the card can only be
            // under the left controller's aim when the trigger is pulled.
            if (leftHanded) Object.FindObjectOfType<CrosshairTimer>().rightHand.transform.LookAt(Vector3.up * 10);
            Program.Run(0.2f);
            Program.Trigger();
            Program.Run(1f);
            // A trigger interaction must have been counted, which shows the move came from the
            // button and not from gaze alone.
            Assert.True(CrosshairTimer.interactionCounts.button > 0);
            OVRInput.connected = OVRInput.Controller.None;
            Program.Run(0.1f);
        }
        else Session.Select("Card12d");
        // After the move, 12d sits on 13c in the first tableau and 11d is left alone in the
        // second.
        Assert.Contains("T0=13c,12d|T1=11d|", Session.Game);
        Session.Select("UndoButton", trigger ? 3.5f : 1.5f);
        // Undo has to bring back the exact serialized game taken before the move, and it also
        // removes the card glow clone.
        Assert.Equal(before, Session.Game);
        Assert.Null(Program.Find("CardGlow(Clone)"));
    }

    [Fact]
    public void StockFlipsToWasteAndTheWasteRecycles()
    {
        Session.Fresh();
        Session.NewGame();
        var game = Session.View.SolitaireGame;
        // Each Stock selection flips exactly one card, because the default game draws one card at
        // a time.
        while (game.Stock.Cards.Count > 0)
        {
            int waste = game.Waste.Cards.Count;
            Session.Select("Stock");
            Assert.Equal(waste + 1, game.Waste.Cards.Count);
            // The camera is turned far away between selections and time runs on, so each Stock
            // selection starts again from no gaze.
            Camera.main.transform.rotation = Quaternion.Euler(-80, 0, 0);
            Program.Run(0.2f);
        }
        Session.Select("Stock", 2f);
        // Stock and waste together keep the 24 undealt cards (52 − 28) after the empty stock is
        // selected and the waste recycles.
        Assert.Equal(24, game.Stock.Cards.Count + game.Waste.Cards.Count);
        // At least 23 cards are back in the stock, so the waste was turned back and at most one
        // card has been flipped out again since.
        Assert.True(game.Stock.Cards.Count >= 23);
    }

    [Fact]
    public void RestartFadesAndReloadsTheScene()
    {
        Session.Fresh();
        Session.NewGame();
        var oldView = Session.View;
        Session.Select("RestartButton", 2f);
        // The old view compares equal to null through Unity's overloaded equality once the object
        // has been destroyed by the scene reload.
        Assert.True(oldView == null);
        Assert.False(Session.State.IsPlaying);
        // Restarting clears the saved game, so the stored game string is empty.
        Assert.Equal("", PlayerPrefs.GetString("game"));
    }

    [Fact]
    public void WinIsDetectedAnimatedAndRestarts()
    {
        Session.Fresh();
        // Won while the places still fade in after the deal: the fade-out stops that fade, so their
        // colliders stay off.
        Session.Load(Scenes.Game, 0.1f);
        Session.Select("Deck", 1.1f);
        Session.Key(KeyCode.W, 0.1f);
        Session.Select("Card13h", 4.5f);
        Assert.False(Session.State.IsPlaying);
        // No active Place may have its collider turned on once the win has stopped the places'
        // fade-in.
        Assert.DoesNotContain(Engine.AllObjects, o => o.name == "Place" && o.activeInHierarchy && o.GetComponent<Collider>().enabled);
        Assert.True(DarkTonic.MasterAudio.MasterAudio.groups["WinSound"].plays > 0);
        var view = Session.View;
        // The win animation and the automatic restart take about 13 seconds; after that the old
        // view is destroyed and a new state exists.
        Program.Run(13f);
        Assert.True(view == null);
        Assert.NotNull(Session.State);
    }

    [Fact]
    public void CheatKeysMoveTheLastCardBetweenWasteAndFirstTableau()
    {
        Session.Fresh();
        Session.NewGame();
        string before = Session.Game, waste = Session.View.SolitaireGame.Waste.Cards[0].ToString();
        Session.Key(KeyCode.Alpha1);
        Assert.Empty(Session.View.SolitaireGame.Waste.Cards);
        // The first tableau held one card before, so the card from the waste lands at index 1 on
        // top of it.
        Assert.Equal(waste, Session.View.SolitaireGame.Tableaus[0].Cards[1].ToString());
        Session.Key(KeyCode.Alpha2);
        // The reverse cheat key must restore the exact serialized game from before the first key.
        Assert.Equal(before, Session.Game);
    }

    [Fact]
    public void GameIsSavedAndResumedThroughPlayerPrefs()
    {
        Session.Fresh();
        string data = Application.persistentDataPath;
        Session.NewGame();
        Session.Select("Stock");
        string game = Session.Game;
        // The pause broadcast is what writes the game to PlayerPrefs; the next Session.Fresh
        // reuses the data path, so the stored game is read back.
        Engine.Broadcast("OnApplicationPause", true);
        Session.Fresh(data);
        Session.Load(Scenes.Game, 2f);
        Assert.True(Session.State.IsPlaying);
        Assert.Equal(game, Session.Game);
        Session.Select("UndoButton");
        // Undo still changes the resumed game, so the undo history survives the save as well as
        // the current layout.
        Assert.NotEqual(game, Session.Game);
    }

    [Fact]
    public void CardStyleChangesAndIsRemembered()
    {
        Session.Fresh();
        Session.Load(Scenes.Game);
        Session.Select("ColourButton2");
        Assert.Equal(2, PlayerPrefs.GetInt("cardStyle"));
        // Style 2 is both stored and applied: a card's renderer now uses the CardsGold material.
        Assert.Equal("CardsGold", Program.Find("Card1h").GetComponent<Renderer>().sharedMaterial.name);
    }

    [Fact]
    public void MusicTogglesAndChangesSong()
    {
        Session.Fresh();
        Session.Load(Scenes.Game);
        Session.Select("MusicButton");
        // Single fails unless exactly one group whose name starts with Song is playing.
        var playing = DarkTonic.MasterAudio.MasterAudio.groups.Where(g => g.Key.StartsWith("Song") && g.Value.playing).Select(g => g.Key).Single();
        Session.Select("ChangeSongButton", 2f);
        var next = DarkTonic.MasterAudio.MasterAudio.groups.Where(g => g.Key.StartsWith("Song") && g.Value.playing).Select(g => g.Key).Single();
        Assert.NotEqual(playing, next);
        Program.Gaze("Fish");
        Program.Run(0.5f);
        Session.Select("MusicButton");
        Assert.False(DarkTonic.MasterAudio.MasterAudio.groups[next].playing);
        // Turning the music off stores 0 for UserPlayedMusic.
        Assert.Equal(0, PlayerPrefs.GetInt("UserPlayedMusic"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EntitlementIsRefusedAndTheApplicationQuits(bool accept)
    {
        Session.Fresh();
        float start = Time.time;
        Session.Load(Scenes.Loader);
        Assert.True(Program.Find("EntitlementText").activeInHierarchy);
        if (accept)
        {
            Session.Select("CheckButton");
            Session.Select("EnabledAcceptButton");
        }
        // Accepting leads to the Game scene within 3 seconds; refusing keeps the Loader scene for
        // 6 seconds.
        Program.Run(accept ? 3f : 6f);
        Assert.Equal(accept ? Scenes.Game : Scenes.Loader, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(Program.Find("EntitlementText").activeInHierarchy);
        // Either way the application has not quit yet and the entitlement text is still shown; the
        // quit has to come later but within 9.5 seconds of the start.
        Assert.False(Application.hasQuit);
        Session.RunUntil(() => Application.hasQuit);
        Assert.True(Time.time - start < 9.5f, "quit at " + (Time.time - start));
    }

    [Fact]
    public void GdprBoardIsAcceptedThenTheGameLoads()
    {
        Session.Fresh();
        Session.Load(Scenes.Loader);
        // The enabled accept button only exists after CheckButton has been selected.
        Assert.Null(Program.Find("EnabledAcceptButton"));
        Session.Select("CheckButton");
        Session.Select("EnabledAcceptButton");
        Program.Run(4f);
        Assert.Equal(Scenes.Game, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("Accepted", PlayerPrefs.GetString("GDPRSTATUS"));
    }

    [Fact]
    public void CrossPromotionIsFetchedCachedShownScrolledAndOpensTheStore()
    {
        using var server = new Server();
        Session.Fresh(webHost: server.Host);
        Session.Load(Scenes.Game);
        Session.RunUntil(() => Program.Find("PromotionButton") != null);
        // Two promotion images are written to the persistent CrossPromotionImages folder before
        // the button appears.
        Assert.Equal(2, Directory.GetFiles(Path.Combine(Application.persistentDataPath, "CrossPromotionImages")).Length);
        Session.Select("PromotionButton", 2f);
        Assert.True(Session.State.ShowingPromotion);
        var description = Program.Find("Description").GetComponent<UnityEngine.UI.Text>();
        string first = description.text;
        Session.Select("ScrollRight");
        Assert.NotEqual(first, description.text);
        Session.Select("StoreLinkButton", 2f);
        // Skip(Count − 1) leaves only the last launch, so Single passes only when at least one
        // store launch was recorded; for example, Count 3 skips 2 and leaves 1, while Count 0
        // leaves none.
        Assert.Single(Oculus.Platform.Application.launched.Skip(Oculus.Platform.Application.launched.Count - 1));
        Session.Select("Cross");
        Assert.False(Session.State.ShowingPromotion);
    }

    [Fact]
    public void APromotionListThatFailsToLoadIsFetchedNextTimeAndThenServedFromTheCache()
    {
        Session.Fresh();
        string data = Application.persistentDataPath;
        // With no web host, the first session can fetch nothing, so no promotion button appears.
        Session.Load(Scenes.Game, 3f);
        Assert.Null(Program.Find("PromotionButton"));
        using (var server = new Server())
        {
            // The second session shares the data path and reaches the server, so it fetches the
            // list and caches it in PlayerPrefs.
            Session.Fresh(data, server.Host);
            Session.Load(Scenes.Game);
            Session.RunUntil(() => Program.Find("PromotionButton") != null);
        }
        // The third session has no server again, so the button can only come from the cached
        // CrossPromotionData.
        Session.Fresh(data);
        // A banner of another type ahead of the Standard ones is skipped, and they still show.
        var banners = TinyJson.JSONParser.FromJson<EvbeDex.PromotionBanner[]>(PlayerPrefs.GetString("CrossPromotionData")).ToList();
        banners.Insert(0, new EvbeDex.PromotionBanner { type = "Video", locales = banners[0].locales });
        PlayerPrefs.SetString("CrossPromotionData", TinyJson.JSONWriter.ToJson(banners.ToArray()));
        Session.Load(Scenes.Game, 3f);
        Assert.NotNull(Program.Find("PromotionButton"));
        // The inserted Video banner is not counted; only the two cached Standard banners are
        // available.
        Assert.Equal(2, CrossPromotionController.Instance.GetNumAvailableBanner());
    }

    [Fact]
    public void AnalyticsBatchesArePutToTheServer()
    {
        using var server = new Server();
        Session.Fresh(webHost: server.Host);
        Session.NewGame();
        Engine.Broadcast("OnApplicationFocus", false);
        Engine.Broadcast("OnApplicationFocus", true);
        Session.Quit();
        Assert.True(Application.hasQuit);
        string received = server.Received;
        // The server must have received the start, new-game and focus events, and at least one PUT
        // under /Solitaire/.
        foreach (var e in new[] { "core_app_start", "play_game_new", "nav_focus_lost", "nav_focus_gained", "PUT /Solitaire/" })
            Assert.Contains(e, received);
    }

    [Fact]
    public void AFailedUploadIsKeptAndSentByTheNextSession()
    {
        Session.Fresh();
        string data = Application.persistentDataPath;
        Session.Load(Scenes.Game);
        Session.Quit();
        // Without a server the batch stays in PlayerPrefs: events_0 holds core_app_start and
        // tracking_unsent reads 0.
        Assert.Equal(0, PlayerPrefs.GetInt("tracking_unsent"));
        Assert.Contains("core_app_start", PlayerPrefs.GetString("events_0"));
        using var server = new Server();
        Session.Fresh(data, server.Host);
        Session.Load(Scenes.Game);
        Session.Quit();
        // The next session sends the kept batch together with an event for the earlier failure,
        // which records response code 0 and batch 0, and then removes events_0.
        Assert.Contains("tracking_request_failed i.response_code=0 i.batch=0", server.Received);
        Assert.False(PlayerPrefs.HasKey("events_0"));
    }

    [Fact]
    public void JesterMovesWithTheGameAndWavesWhenLookedAt()
    {
        Session.Fresh();
        Session.NewGame();
        var animator = Program.Find("JesterModel").GetComponent<Animator>();
        // Once the game is dealt, the jester's animator sits at the idle-sitting index, and it
        // returns there about a second after the wave.
        Assert.Equal((int)JesterAnimationIndex.IdleSittingAnimation, animator.integers["JesterAnimation"]);
        Session.Select("Jester", 1.2f);
        Assert.Contains("JesterAnimation=" + (int)JesterAnimationIndex.InteractAnimation, animator.calls);
        Assert.True(DarkTonic.MasterAudio.MasterAudio.groups["JesterLaugh"].plays > 0);
        Program.Run(1f);
        Assert.Equal((int)JesterAnimationIndex.IdleSittingAnimation, animator.integers["JesterAnimation"]);
    }

    [Fact]
    public void SceneHelpersDoTheirJobs()
    {
        Session.Fresh();
        Session.Load(Scenes.Game);
        Session.Select("Fish");
        // Selecting the fish fires the Start trigger on its animator.
        Assert.Contains("trigger Start", Program.Find("FishModel").GetComponent<Animator>().calls);
        // The device label shows XRDevice.model.
        Assert.Equal("Stand-in headset", Program.Find("DeviceName").GetComponent<TextMesh>().text);
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.Equal(2f, UnityEngine.XR.XRSettings.eyeTextureResolutionScale);
        // A yaw of 90 degrees turns the camera's forward from (0,0,1) to (1,0,0), so the HUD check
        // below expects it 0.5 straight ahead of the camera.
        Camera.main.transform.rotation = Quaternion.Euler(0, 90, 0);
        Program.Run(2f);
        Assert.True(Vector3.Distance(Program.Find("FollowingLight").transform.position, Camera.main.transform.position) < 0.01f);
        Assert.True(Vector3.Distance(Program.Find("Hud").transform.position, Camera.main.transform.position + Vector3.right * 0.5f) < 0.01f);
        Session.Key(KeyCode.G, 3f);
        // The G key plays at least one clip whose name starts with SineBeep and stores slateNumber
        // 2.
        Assert.Contains(AudioSource.played, name => name != null && name.StartsWith("SineBeep"));
        Assert.Equal(2, PlayerPrefs.GetInt("slateNumber"));
        Session.Load(Scenes.Game);
        // After the Game scene is loaded a second time, exactly one CrossPromotionController
        // exists.
        Assert.Single(Engine.AllObjects, o => o.GetComponent<CrossPromotionController>() != null);
    }
}
