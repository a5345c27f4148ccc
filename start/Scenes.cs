/*
 * Builds, from code, the two scenes the scripts expect (no scene files exist): the loader scene
 * with the GDPR board and the entitlement check (kept across the load), and the game scene with
 * the table, piles, deck, buttons, jester, sound, promotion board and tracking. Components are the
 * real ones from src/; the values set here are what an inspector would give them. Art is blank
 * placeholders.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity has no scene files here; BuildLoader and BuildGame create every object of a scene, and
/// Register must run before either scene is loaded.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These names are the keys used for registration and loading; the loader component is given
    /// Game as its next scene.
    /// </summary>
    public const string Loader = "Loader";
    public const string Game = "Game";
    /// <summary>
    /// Layer index for cards in motion: CardView receives it as the bit mask 1 &lt;&lt; 8 = 256,
    /// and the crosshair mask clears that same bit.
    /// </summary>
    public const int MovingCardsLayer = 8;

    /// <summary>
    /// A single material shared by every pile's place marker and by the three-card place, and added
    /// to PlaceVisibilityModifier, so one change to it affects all of them.
    /// </summary>
    public static Material PlaceMaterial;
    /// <summary>
    /// Three card materials; their count sets how many colour buttons are made, each new card
    /// starts with element 0, and a colour button's material value is an index into this array.
    /// </summary>
    public static Material[] CardStyles;

    /// <summary>Registers the scenes and the Resources assets, as the build settings would.</summary>
    public static void Register()
    {
        Application.identifier = "com.example.solitaire";
        Application.productName = "Solitaire";
        // The glow prototype is inactive and kept across scene loads, so the Resources entry still
        // refers to a live object after the game scene replaces the loader.
        var glow = new GameObject("CardGlow", typeof(SpriteRenderer));
        glow.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(glow);
        Resources.Register("CardGlow", glow);
        PlaceMaterial = new Material("Place");
        CardStyles = new[] { new Material("CardsClassic"), new Material("CardsBlue"), new Material("CardsGold") };
        SceneManager.Register(Loader, BuildLoader);
        SceneManager.Register(Game, BuildGame);
    }

    /// <summary>
    /// SetParent with worldPositionStays false and then localPosition place the object relative to
    /// its parent; with a null parent it is a root, and the local position is its world position.
    /// </summary>
    static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Each box gets its own new material named after the object, so no two boxes share one.
    /// </summary>
    static GameObject Box(string name, Transform parent, Vector3 localPosition, Vector3 size, params Type[] components)
    {
        var go = Obj(name, parent, localPosition, components);
        go.AddComponent<BoxCollider>().size = size;
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(name);
        return go;
    }

    /// <summary>Sets a private [SerializeField] as the inspector would.</summary>
    static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>
    /// The glow child sits at the button's origin and carries both a SpriteRenderer and a
    /// GlowHandler.
    /// </summary>
    static void AddGlow(GameObject button) => Obj("Glow", button.transform, Vector3.zero, typeof(SpriteRenderer), typeof(GlowHandler));

    /// <summary>Player rig: camera (with crosshair and fader) at eye height, and both hand controllers.</summary>
    static void BuildPlayer()
    {
        // The rig stands at the origin with eyes 1.2 m up; the camera and both hands are placed
        // relative to it.
        var rig = Obj("Player", null, new Vector3(0, 1.2f, 0));
        var camera = Obj("Main Camera", rig.transform, Vector3.zero, typeof(Camera), typeof(EvbeDex.Fader));
        camera.tag = "MainCamera";
        // One metre ahead of the camera in its local space, so the crosshair turns with the view.
        var crosshair = Obj("Crosshair", camera.transform, Vector3.forward, typeof(MeshRenderer), typeof(AudioSource));
        // Layer 2 keeps the crosshair out of its own ray, since the mask below leaves that layer
        // out.
        crosshair.layer = 2;
        var timer = crosshair.AddComponent<CrosshairTimer>();
        // 1 << 2 is 4 and 1 << 8 is 256; their union is 260, and its complement selects every
        // layer except 2 and 8.
        timer.layerForImpact = ~((1 << 2) | (1 << MovingCardsLayer));
        // 4410 samples at 44100 Hz make each sound a silent mono clip of 0.1 s.
        timer.focusSound = AudioClip.Create("Focus", 4410, 1, 44100, false);
        timer.selectSound = AudioClip.Create("Select", 4410, 1, 44100, false);
        foreach (var side in new[] { "Left", "Right" })
        {
            // Each hand sits 0.2 m to its side, 0.3 m below and 0.2 m ahead of the eyes, with a
            // child line renderer for its ray.
            var hand = Obj(side + "Hand", rig.transform, new Vector3(side == "Left" ? -0.2f : 0.2f, -0.3f, 0.2f), typeof(OVRTrackedRemote));
            hand.GetComponent<OVRTrackedRemote>().lineRenderer = Obj("Line", hand.transform, Vector3.zero, typeof(LineRenderer)).GetComponent<LineRenderer>();
            // Both hands start inactive; the timer still holds a reference to each.
            hand.SetActive(false);
            if (side == "Left") timer.leftHand = hand.GetComponent<OVRTrackedRemote>(); else timer.rightHand = hand.GetComponent<OVRTrackedRemote>();
        }
    }

    public static void BuildLoader()
    {
        BuildPlayer();
        // The loader sits 1 m in front of the player at eye height; the logo and the board share
        // its origin.
        var loaderObject = Obj("Loader", null, new Vector3(0, 1.2f, 1.0f));
        var loader = loaderObject.AddComponent<LoaderGDPR>();
        // The loader is pointed at the Game scene and given a minimumTime of 3 seconds.
        loader.scene = Game;
        loader.minimumTime = 3f;
        Box("Logo", loaderObject.transform, Vector3.zero, new Vector3(0.4f, 0.2f, 0.01f));
        var board = Obj("GDPRBoard", loaderObject.transform, Vector3.zero, typeof(TextMesh));
        board.GetComponent<TextMesh>().text = "We collect anonymous usage data. Check the box and accept to continue.";
        // The check button sits at the lower left of the board, with its check mark as a child at
        // the same point.
        var check = Box("CheckButton", board.transform, new Vector3(-0.2f, -0.1f, 0), new Vector3(0.05f, 0.05f, 0.01f), typeof(CheckButton), typeof(PulsateScale));
        Obj("CheckMark", check.transform, Vector3.zero, typeof(SpriteRenderer));
        // The enabled and the disabled accept button have the same position and size, so they
        // occupy one spot; neither is switched off here.
        Box("EnabledAcceptButton", board.transform, new Vector3(0.1f, -0.2f, 0), new Vector3(0.15f, 0.06f, 0.01f), typeof(AcceptButton));
        Box("DisabledAcceptButton", board.transform, new Vector3(0.1f, -0.2f, 0), new Vector3(0.15f, 0.06f, 0.01f));
        // Deactivating the board also hides its check and accept buttons, which are its children.
        board.SetActive(false);
        // A root kept across the load, so a refused entitlement still quits in the game scene.
        var entitlement = Obj("EntitlementCheck", null, new Vector3(0, 1.5f, 1.0f), typeof(EntitlementCheck));
        // Keeping the root across loads keeps its children too, so the entitlement text moves into
        // the game scene with it.
        UnityEngine.Object.DontDestroyOnLoad(entitlement);
        Obj("EntitlementText", entitlement.transform, Vector3.zero, typeof(TextMesh)).GetComponent<TextMesh>().text =
            "This copy is not entitled to run on this device. The application will close.";
    }

    /// <summary>
    /// A 6 by 9 cm quad whose UVs cover one cell of the texture, from u 0 to 0.125 and v 0.875 to
    /// 1, the top-left eighth in each direction.
    /// </summary>
    static GameObject Card(string name, Transform parent)
    {
        var card = Obj(name, parent, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer), typeof(CardView));
        float top = 1f, left = 1f / 8f;
        card.GetComponent<MeshFilter>().sharedMesh = new Mesh
        {
            vertices = new[] { new Vector3(-0.03f, -0.045f, 0), new Vector3(0.03f, -0.045f, 0), new Vector3(0.03f, 0.045f, 0), new Vector3(-0.03f, 0.045f, 0) },
            uv = new[] { new Vector2(0, top - left), new Vector2(left, top - left), new Vector2(left, top), new Vector2(0, top) },
            triangles = new[] { 0, 2, 1, 0, 3, 2 },
        };
        // Both material slots start with the first card style.
        card.GetComponent<MeshRenderer>().sharedMaterials = new[] { CardStyles[0], CardStyles[0] };
        // The collider is only 2 mm thick, covering the face of the quad.
        card.AddComponent<BoxCollider>().size = new Vector3(0.06f, 0.09f, 0.002f);
        var view = card.GetComponent<CardView>();
        view.cardStyles = CardStyles;
        // A bit mask, not a layer index: 1 << 8 = 256.
        view.movingCardsLayer = 1 << MovingCardsLayer;
        return card;
    }

    /// <summary>
    /// A pile object carries its view type T and the given button type, and is tagged
    /// Highlightable.
    /// </summary>
    static GameObject Pile<T>(string name, Transform parent, Vector3 position, Type button) where T : PileView
    {
        var pile = Obj(name, parent, position, typeof(T), button);
        pile.tag = "Highlightable";
        var place = Obj("Place", pile.transform, Vector3.zero, typeof(MeshRenderer));
        // The place marker is a thin 6 by 9 cm collider drawn with the shared place material.
        place.AddComponent<BoxCollider>().size = new Vector3(0.06f, 0.09f, 0.001f);
        place.GetComponent<MeshRenderer>().sharedMaterial = PlaceMaterial;
        return pile;
    }

    public static void BuildGame()
    {
        BuildPlayer();
        var light = Obj("FollowingLight", null, new Vector3(0, 1.5f, 0), typeof(EvbeDex.FollowPose));
        Obj("MeasurePoint", null, Vector3.zero, typeof(EvbeDex.MeasurePoint));
        Obj("GraphicSettings", null, Vector3.zero, typeof(SetGraphicSettings));
        Obj("VideoSlate", null, Vector3.zero, typeof(EvbeDex.VideoSlate));
        Obj("AppState", null, Vector3.zero, typeof(AppStateTracking));
        var hud = Obj("Hud", null, new Vector3(0, 1.2f, 0.5f), typeof(KeepInFrontOfCamera));
        Obj("DeviceName", hud.transform, new Vector3(0, -0.2f, 0), typeof(TextMesh), typeof(DeviceName));

        // An object named MasterAudio with children Move and Flip, each with an AudioSource.
        var masterAudio = Obj("MasterAudio", null, Vector3.zero);
        Obj("Move", masterAudio.transform, Vector3.zero, typeof(AudioSource));
        Obj("Flip", masterAudio.transform, Vector3.zero, typeof(AudioSource));

        var crossPromotion = Obj("CrossPromotion", null, Vector3.zero, typeof(DestroyIfDuplicate), typeof(CrossPromotionController));
        // The private uniqueKey receives "CrossPromotion" through reflection, as the inspector
        // would set it.
        SetField(crossPromotion.GetComponent<DestroyIfDuplicate>(), "uniqueKey", "CrossPromotion");

        // Jester: its controller and position animator start before the game, which sends it to waypoints.
        var waypoints = Obj("JesterWaypoints", null, Vector3.zero);
        // Each stop lists the animation at the waypoint, the animation on the way from it, and its
        // position; these fill atWPAnimationIndex, fromWPAnimationIndex and the local position.
        var stops = new[] {
            (JesterAnimationIndex.FloatAnimation, JesterAnimationIndex.Intro, new Vector3(0.5f, 1.4f, 1.2f)),
            (JesterAnimationIndex.IdleAndPoint, JesterAnimationIndex.Intro, new Vector3(0.4f, 0.85f, 0.95f)),
            (JesterAnimationIndex.IdleSittingAnimation, JesterAnimationIndex.JumpFromDeck, new Vector3(0.5f, 0.85f, 1.05f)),
            (JesterAnimationIndex.Winning, JesterAnimationIndex.FloatAnimation, new Vector3(0, 1.1f, 1.1f)) };
        for (int i = 0; i < stops.Length; i++)
        {
            var waypoint = Obj("Waypoint" + i, waypoints.transform, stops[i].Item3, typeof(AnimationWaypoint)).GetComponent<AnimationWaypoint>();
            waypoint.atWPAnimationIndex = stops[i].Item1;
            waypoint.fromWPAnimationIndex = stops[i].Item2;
        }
        // The jester starts at the first waypoint's position.
        var jester = Box("Jester", null, stops[0].Item3, new Vector3(0.1f, 0.2f, 0.1f), typeof(JesterAnimationController), typeof(JesterPositionAnimator), typeof(JesterInteractButton));
        jester.GetComponent<JesterPositionAnimator>().waypointParentGameobject = waypoints;
        Obj("JesterModel", jester.transform, Vector3.zero, typeof(Animator));

        var game = Obj("Game", null, Vector3.zero, typeof(SolitaireView), typeof(DeckView), typeof(GameState), typeof(SoundManager),
                       typeof(WinAnimation), typeof(PredealAnimation), typeof(PlaceVisibilityModifier), typeof(Persistence));
        // SolitaireView, WinAnimation and PredealAnimation are created disabled.
        game.GetComponent<SolitaireView>().enabled = false;
        game.GetComponent<WinAnimation>().enabled = false;
        game.GetComponent<PredealAnimation>().enabled = false;
        game.GetComponent<PlaceVisibilityModifier>().materials.Add(PlaceMaterial);
        var sound = game.GetComponent<SoundManager>();
        // Groups and volumes pair by index: SongFireside at 0.8, SongTavern at 0.6, SongLute at
        // 0.7.
        sound.BackgroundMusicGroups = new[] { "SongFireside", "SongTavern", "SongLute" };
        sound.BackgroundMusicVolume = new[] { 0.8f, 0.6f, 0.7f };

        // Table: a flat quad 0.8 m high whose UVs run across (u) and away from the player (v).
        var table = Obj("Table", game.transform, new Vector3(0, 0.8f, 0), typeof(MeshCollider), typeof(PlacementSurface));
        // Layer 2 keeps the table out of the crosshair's ray.
        table.layer = 2;
        // The quad spans x from -0.6 to 0.6 and z from 0.2 to 1.0, 1.2 by 0.8 m; u follows x and v
        // follows z, so a point at x 0, z 0.6 maps to uv (0.5, 0.5).
        table.GetComponent<MeshCollider>().sharedMesh = new Mesh
        {
            vertices = new[] { new Vector3(-0.6f, 0, 0.2f), new Vector3(0.6f, 0, 0.2f), new Vector3(0.6f, 0, 1.0f), new Vector3(-0.6f, 0, 1.0f) },
            uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) },
            triangles = new[] { 0, 2, 1, 0, 3, 2 },
        };
        // The facing point stands 2 m up and 0.3 m ahead, above the near edge of the table.
        table.GetComponent<PlacementSurface>().facingPoint = Obj("FacingPoint", game.transform, new Vector3(0, 2.0f, 0.3f)).transform;

        var template = Card("CardTemplate", game.transform);
        // The template stays inactive; DeckView receives it as its card template.
        template.SetActive(false);
        var deckView = game.GetComponent<DeckView>();
        deckView.cardTemplate = template;
        var deck = Obj("Deck", game.transform, new Vector3(0, 0.8f, 0.5f), typeof(StartGameButton));
        // A 90 degree turn about x lays the deck flat on the table at its middle, z 0.5.
        deck.transform.localRotation = Quaternion.Euler(90, 0, 0);
        deck.tag = "Highlightable";
        AddGlow(deck);
        deckView.InitialDeckPositionObject = deck;

        // The top row at z 0.9 holds stock at x -0.27 and waste at -0.17, then four foundations at
        // 0.09 m spacing: 0, 0.09, 0.18 and 0.27.
        var stock = Pile<StockView>("Stock", game.transform, new Vector3(-0.27f, 0.8f, 0.9f), typeof(StockButton));
        var waste = Pile<WasteView>("Waste", game.transform, new Vector3(-0.17f, 0.8f, 0.9f), typeof(PileButton));
        var selector = waste.AddComponent<WastePileSelector>();
        // Single-card draw reuses the waste's Place child; the three-card place is a separate 10
        // cm wide marker shifted 2 cm to the right.
        selector.singleCardDrawPile = waste.transform.Find("Place").gameObject;
        selector.threeCardDrawPile = Obj("PlaceThree", waste.transform, new Vector3(0.02f, 0, 0), typeof(MeshRenderer));
        selector.threeCardDrawPile.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.09f, 0.001f);
        selector.threeCardDrawPile.GetComponent<MeshRenderer>().sharedMaterial = PlaceMaterial;
        for (int i = 0; i < 4; i++)
            Pile<FoundationView>("Foundation" + i, game.transform, new Vector3(0.0f + 0.09f * i, 0.8f, 0.9f), typeof(PileButton)).GetComponent<FoundationView>().number = i;
        // Tableau piles sit at z 0.75, from x -0.27 in 0.09 m steps, so pile 6 is at -0.27 + 0.54
        // = 0.27.
        for (int i = 0; i < 7; i++)
            Pile<TableauView>("Tableau" + i, game.transform, new Vector3(-0.27f + 0.09f * i, 0.8f, 0.75f), typeof(PileButton)).GetComponent<TableauView>().number = i;

        // Buttons along the back of the table.
        var row = new Vector3(0, 0.85f, 1.1f);
        // Each button is a 5 cm cube along the back row.
        var size = new Vector3(0.05f, 0.05f, 0.05f);
        AddGlow(Box("UndoButton", game.transform, row + new Vector3(-0.4f, 0, 0), size, typeof(UndoButton)));
        AddGlow(Box("RestartButton", game.transform, row + new Vector3(-0.3f, 0, 0), size, typeof(RestartButton)));
        // Colour buttons sit at x -0.2, -0.14 and -0.08 of the row, and button i selects card
        // style i.
        for (int i = 0; i < CardStyles.Length; i++)
            Box("ColourButton" + i, game.transform, row + new Vector3(-0.2f + 0.06f * i, 0, 0), size, typeof(ColourChangeButton)).GetComponent<ColourChangeButton>().material = i;
        // A flat 10 by 10 cm box beside the deck that carries the draw-mode button, its animator
        // and the card replacer.
        var threeCardDraw = Box("ThreeCardDrawButton", game.transform, new Vector3(0.15f, 0.8f, 0.5f), new Vector3(0.1f, 0.02f, 0.1f),
                                typeof(Animator), typeof(ThreeCardDrawButton), typeof(ThreeCardSwitchCardReplacer));
        AddGlow(threeCardDraw);
        var switchCards = new GameObject[3];
        // The three display cards fan out 2 cm sideways and 5 mm upward each, turned -90 degrees
        // about x, and are handed to the replacer in that order.
        for (int i = 0; i < 3; i++)
        {
            switchCards[i] = Card("SwitchCard" + i, threeCardDraw.transform);
            switchCards[i].transform.localPosition = new Vector3(0.02f * i, 0.005f * i, 0);
            switchCards[i].transform.localRotation = Quaternion.Euler(-90, 0, 0);
        }
        threeCardDraw.GetComponent<ThreeCardSwitchCardReplacer>().cards = switchCards;
        var radio = Obj("Radio", game.transform, new Vector3(0.6f, 0.85f, 0.9f));
        var toggle = Box("MusicButton", radio.transform, Vector3.zero, size, typeof(ToggleBackgroundMusicButton));
        AddGlow(toggle);
        var radioLight = Obj("RadioLight", radio.transform, new Vector3(0, 0.05f, 0), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // The radio light starts disabled and is given to the music toggle.
        radioLight.enabled = false;
        toggle.GetComponent<ToggleBackgroundMusicButton>().radioLight = radioLight;
        AddGlow(Box("ChangeSongButton", radio.transform, new Vector3(0.07f, 0, 0), size, typeof(ChangeSongButton)));
        var fish = Box("Fish", game.transform, new Vector3(-0.5f, 1.1f, 1.1f), new Vector3(0.15f, 0.08f, 0.03f), typeof(AnimateFishButton));
        // The fish button drives the Animator on its child model, not on itself.
        fish.GetComponent<AnimateFishButton>().fishAnimator = Obj("FishModel", fish.transform, Vector3.zero, typeof(Animator)).GetComponent<Animator>();

        BuildPromotion(game.transform);
    }

    static void BuildPromotion(Transform game)
    {
        // The promotion board is a root object, while the button that opens it belongs to the
        // game.
        var board = Obj("PromotionBoard", null, new Vector3(0, 1.2f, 0.8f), typeof(PromotionContent));
        var content = Obj("PromotionContent", board.transform, Vector3.zero);
        var canvas = Obj("Canvas", content.transform, Vector3.zero, typeof(UnityEngine.UI.Canvas), typeof(Animator));
        var mask = Obj("BannerMask", canvas.transform, Vector3.zero);
        Obj("PromoImage", mask.transform, Vector3.zero, typeof(UnityEngine.UI.Image));
        Obj("OldPromoImage", mask.transform, Vector3.zero, typeof(UnityEngine.UI.Image));
        Obj("Description", canvas.transform, new Vector3(0, -0.12f, 0), typeof(UnityEngine.UI.Text));
        // Each promo button is a box on layer 5, Unity's UI layer, with an inner child that its
        // PromoButtonAnimator animates; the inner child is returned.
        GameObject PromoButton(string name, Vector3 position, Type button)
        {
            var go = Box(name, content.transform, position, new Vector3(0.06f, 0.06f, 0.01f), button, typeof(PromoButtonAnimator));
            go.layer = 5;
            var inner = Obj(name + "Inner", go.transform, Vector3.zero);
            go.GetComponent<PromoButtonAnimator>().compToAnimate = inner.transform;
            return inner;
        }
        var storeInner = PromoButton("StoreLinkButton", new Vector3(0, -0.2f, 0), typeof(StoreLinkButton));
        // The store button's label is a Text under a Canvas under its inner child.
        Obj("Text", Obj("Canvas", storeInner.transform, Vector3.zero).transform, Vector3.zero, typeof(UnityEngine.UI.Text));
        PromoButton("ScrollRight", new Vector3(0.25f, 0, 0), typeof(ScrollButton));
        PromoButton("ScrollLeft", new Vector3(-0.25f, 0, 0), typeof(ScrollButton));
        // Only ScrollLeft's direction is set; ScrollRight keeps its default arrowType.
        content.transform.Find("ScrollLeft").GetComponent<ScrollButton>().arrowType = Direction.Left;
        PromoButton("Cross", new Vector3(0.25f, 0.15f, 0), typeof(CrossButton));

        var button = Box("PromotionButton", game, new Vector3(0.3f, 0.85f, 1.1f), new Vector3(0.08f, 0.08f, 0.02f), typeof(PromotionButton));
        var glow = Obj("Glow", button.transform, Vector3.zero, typeof(SpriteRenderer));
        // The glow under the promotion button is tagged Highlightable.
        glow.tag = "Highlightable";
        // The button's private promotionContent field receives the board's PromotionContent.
        SetField(button.GetComponent<PromotionButton>(), "promotionContent", board.GetComponent<PromotionContent>());
    }
}
