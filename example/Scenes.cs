// The scenes, built as the Unity scenes hold them: only the objects and components the scripts look
// up or bind, buttons wired to the handlers a scene wires, blank placeholder art, and the prefabs
// and Resources entries the code instantiates or loads.
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using SME;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Builds the named scene from code. A name outside the switch logs an error and builds
    /// nothing, but the query setting is still changed first.
    /// </summary>
    public static void Build(string name)
    {
        // the editor picks the object under the mouse with a ray that starts inside it; the game's
        // light rays leave a mirror's surface, which the project's setting keeps them from hitting
        Physics2D.queriesStartInColliders = name.StartsWith("SME_");
        switch (name)
        {
            case "Splash": Splash(); break;
            case "Game": Game(); break;
            case "SME_MainMenu2D": MainMenu(false); break;
            case "SME_MapEditor2D": MapEditor(false); break;
            case "SME_PlayScene2D": PlayScene2D(); break;
            case "SME_MainMenu": MainMenu(true); break;
            case "SME_MapEditor": MapEditor(true); break;
            case "Demo2DJumpAndRun": Demo2DJumpAndRun(); break;
            default: Debug.LogError("Scene " + name + " is not part of this start yet"); break;
        }
    }

    /// <summary>
    /// The splash scene holds one object carrying the startup, splash-setup and loadMainScene
    /// components, a tagged camera, and a canvas with the splash panel.
    /// </summary>
    static void Splash()
    {
        var go = Go("SplashManager");
        go.AddComponent<StartupScript>();
        go.AddComponent<SplashSceneSetupManager>();
        go.AddComponent<loadMainScene>();
        var cam = Go("Main Camera", null, 0, 0);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var canvas = Canvas("Canvas");
        Panel("SplashScreen", canvas.transform);
    }

    /// <summary>
    /// Builds the Game scene in a fixed order: prefabs inside the asset scope, then scene objects
    /// and UI, then field wiring, and last Online and Ads, which read fields the wiring has set,
    /// such as mh.PlayButton.
    /// </summary>
    static void Game()
    {
        // ---- prefabs ----
        GameObject[] players, peers;
        GameObject levelButton, missingPrefab;
        using (Engine.AssetScope())
        {
            // Index 0 is Fireboy and 1 is Watergirl in both arrays, and each peer mirrors its
            // player with the peer flag on. mh receives them as PlayerPrefabs and PeerPrefabs.
            players = new[] { Character("Fireboy", CharacterType.FireBoy, false), Character("Watergirl", CharacterType.WaterGirl, false) };
            peers = new[] { Character("FireboyPeer", CharacterType.FireBoy, true), Character("WatergirlPeer", CharacterType.WaterGirl, true) };
            levelButton = LevelButtonPrefab();
            // An empty object handed to MapManager2D as its missingPrefabGo.
            missingPrefab = new GameObject("Missing");
            LevelPieces();
        }

        // ---- scene ----
        var skins = Go("CharacterSkinManager").AddComponent<CharacterSkinManager>();
        // Boy and girl skins pair by index with the four skin buttons below: 0 is Fire and Water,
        // 1 Earth and Air, 2 Light and Darkness, 3 the retro pair. Each colour is given as red,
        // green and blue from 0 to 1.
        skins.boySkinDataArray = new[] { Skin("Fire", 1, 0.3f, 0), Skin("Earth", 0.5f, 0.35f, 0.1f), Skin("Light", 1, 1, 0.7f), Skin("RetroFire", 0.9f, 0.1f, 0.1f) };
        skins.girlSkinDataArray = new[] { Skin("Water", 0, 0.5f, 1), Skin("Air", 0.7f, 0.9f, 1), Skin("Darkness", 0.2f, 0.1f, 0.3f), Skin("RetroWater", 0.1f, 0.1f, 0.9f) };
        Go("GameManager").AddComponent<GameManager>();
        Go("LevelManager").AddComponent<LevelManager>().LevelBounds = new Bounds(new Vector3(0, 1, 0), new Vector3(40, 24, 0)); // the levels and the camera's widest view

        var camera = Go("Main Camera", null, 0, 0);
        camera.transform.position = new Vector3(0, 0, -10);
        camera.tag = "MainCamera";
        var cam = camera.AddComponent<Camera>();
        cam.orthographicSize = 6;
        var cameraController = camera.AddComponent<CameraController>();
        cameraController.staticCameraZoom = 8;
        camera.AddComponent<Lanterio_cameraZoomController>();

        // Two start points at the same height, two units apart, numbered 0 and 1.
        Go("LevelStart0", null, -8, -2.9f);
        Go("LevelStart1", null, -6, -2.9f);
        // The darkness ring starts inactive; mh gets its transform as darknessRingTrns.
        var ring = Go("DarknessRing");
        ring.SetActive(false);

        // the map editor that loads the levels
        EditorStack(missingPrefab);

        // ---- UI ----
        var canvas = Canvas("Canvas").transform;
        // The HUD takes the screen size read when the scene is built.
        var hud = Ui("HUD", canvas, 0, 0, Screen.width, Screen.height, false).transform;
        var peerName = Label("PeerNameDisplay", hud, 0, 200);
        var title = Label("Level Title", hud, 0, 320);
        var score = Label("Score", hud, 400, 320, "");
        var peerLabel = Label("Peer Name", hud, -400, 320, "");
        var arrows = Ui("Arrows", hud, 0, 0, 10, 10, false);
        var jumpGroup = Ui("Buttons", hud, 0, 0, 10, 10, false);
        var switchHolder = Ui("Switch", hud, 560, 220, 10, 10, false);

        // The handler's object also gets an AudioSource; mh receives the dead, failed and success
        // clips during the wiring.
        var gameManagerGo = Go("MultiplayerHandler");
        gameManagerGo.AddComponent<AudioSource>();
        var mh = gameManagerGo.AddComponent<MultiplayerHandler>();
        var levels = Go("LevelController").AddComponent<LevelController>();

        // This wires pointer down to ThisButtonInputActive and pointer up to ThisButtonInputStop,
        // so press and release reach the component separately, which a Button click can't do.
        GameObject Hold(string name, Transform parent, float x, float y, ButtonInputType type)
        {
            var go = Ui(name, parent, x, y, 120, 120);
            var ev = go.AddComponent<Lanterio_ButtonEvents>();
            ev.myButtonType = type;
            var trigger = go.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            var d = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown };
            d.callback.AddPersistentListener(ev, "ThisButtonInputActive");
            var u = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp };
            u.callback.AddPersistentListener(ev, "ThisButtonInputStop");
            // Both entries have to be in triggers for the EventTrigger to route them.
            trigger.triggers.AddRange(new[] { d, u });
            return go;
        }
        Hold("Left", arrows.transform, -560, -280, ButtonInputType.LeftButton);
        Hold("Right", arrows.transform, -420, -280, ButtonInputType.RightButton);
        Hold("Jump", jumpGroup.transform, 560, -280, ButtonInputType.JumpButton);
        var switchButton = Button("Switch Character", switchHolder.transform, 0, 0, 160, 80, null, Call(mh, "SwitchCharacterPressed"));
        Button("Zoom", hud, 560, 100, 160, 60, null, Call(cameraController, "EnterZoomMode"));

        // main menu
        var menu = Panel("MainMenu", canvas).transform;
        var playSingle = Button("Play Single", menu, 0, 160, 300, 80);
        var play = Button("Play", menu, 0, 60, 300, 80);
        var playFriend = Button("Play With Friend", menu, 0, -40, 300, 80);
        string[] skinNames = { "Skin Fire Water", "Skin Earth Air", "Skin Light Dark", "Skin Retro" };
        IapType[] shops = { IapType.SkinEarthAirUpgrade, IapType.SkinDarkLightUpgrade, IapType.SkinRetroUpgrade };
        // Skin holders are 300 apart starting at x -450: holder 0 at -450, 1 at -150, 2 at 150, 3
        // at 450.
        for (int i = 0; i < 4; i++)
        {
            var holder = Ui(skinNames[i] + " Holder", menu, -450 + i * 300, -220, 10, 10, false);
            var changer = holder.AddComponent<SkinChangeButton>();
            changer._mySkinTypeToChange = (SkinType)i;
            changer._myChangeSkinButton = Button(skinNames[i], holder.transform, 0, 0, 220, 70, null, Call(changer, "ChangeSkinToThisType"));
        }
        // The three skin shops share that row and start at -150, so shop i sits with skin holder i
        // + 1. SkinEarthAirUpgrade sits with "Skin Earth Air", and the first skin has no shop.
        for (int i = 0; i < 3; i++) Shop(shops[i], menu, -150 + i * 300, -220);
        Shop(IapType.NoAdsUpgrade, menu, 450, 160);
        Shop(IapType.UnlockAllLevelsUpgrade, menu, 450, 60);

        // level menu
        var levelScreen = Panel("LevelScreen", canvas, false);
        var scroll = Ui("ScrollView", levelScreen.transform, 0, 0, 1000, 500, false);
        var container = Ui("LevelContainer", scroll.transform, 0, 0, 1000, 500, false);
        var grid = container.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(180, 140);
        grid.spacing = new Vector2(20, 20);
        grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        // Five fixed columns of 180-wide cells with 20 spacing take 5 × 180 + 4 × 20 = 980 of the
        // container's 1000. The cell size matches LevelButtonPrefab's 180 by 140.
        grid.constraintCount = 5;
        Button("Close Levels", levelScreen.transform, 560, 300, 160, 60, null, Call(levels, "CloseLevelMenu"));

        // splashes
        var loading = Panel("LoadingScreen", canvas, false);
        var loadingLevel = Label("LoadingLevel", loading.transform, 0, 0, "Loading level");
        var loadingPeer = Label("LoadingPeerData", loading.transform, 0, -40, "Loading partner");
        var waitingSync = Label("WaitingForSync", loading.transform, 0, -80, "Waiting for partner");
        var restart = Panel("RestartSplash", canvas, false).transform;
        Label("Level Failed", restart, 0, 200, "Level failed");
        var playerRestartText = Label("PlayerRestartName", restart, -200, 100);
        var peerRestartText = Label("PeerRestartName", restart, 200, 100);
        // The single-player and online restart buttons share one position and both vote yes. mh
        // gets both, and Ads gets both as well.
        var singleRestart = Button("Restart", restart, -150, -100, 200, 70, null, Call(mh, "PlayerVote", true));
        var multiRestart = Button("Restart Online", restart, -150, -100, 200, 70, "Restart", Call(mh, "PlayerVote", true));
        Button("Restart Menu", restart, 150, -100, 200, 70, "Menu", Call(mh, "DisconnectFromGame", false));
        var restartLoading = Label("RestartLoading", restart, 0, -200, "Restarting");
        // Each side's OK and NO labels share a position: one pair for the player at x -200, one
        // for the partner at x 200.
        var playerRestartOk = Label("PlayerRestartOk", restart, -200, 50, "OK");
        var playerRestartNotOk = Label("PlayerRestartNotOk", restart, -200, 50, "NO");
        var peerRestartOk = Label("PeerRestartOk", restart, 200, 50, "OK");
        var peerRestartNotOk = Label("PeerRestartNotOk", restart, 200, 50, "NO");
        // The continue splash repeats the restart splash layout: player labels at x -200, partner
        // labels at 200, Continue voting yes and Menu disconnecting with false.
        var cont = Panel("ContinueSplash", canvas, false).transform;
        Label("Level Complete", cont, 0, 250, "Level complete");
        var scoreText = Label("Level Score", cont, 0, 180);
        var totalText = Label("Total Score", cont, 0, 130);
        var playerText = Label("PlayerName", cont, -200, 80);
        var peerText = Label("PeerName", cont, 200, 80);
        Button("Continue", cont, -150, -100, 200, 70, null, Call(mh, "PlayerVote", true));
        Button("Continue Menu", cont, 150, -100, 200, 70, "Menu", Call(mh, "DisconnectFromGame", false));
        var playerOk = Label("PlayerOk", cont, -200, 30, "OK");
        var playerNotOk = Label("PlayerNotOk", cont, -200, 30, "NO");
        var peerOk = Label("PeerOk", cont, 200, 30, "OK");
        var peerNotOk = Label("PeerNotOk", cont, 200, 30, "NO");
        var nextLoading = Label("NextLevelLoading", cont, 0, -200, "Loading next level");
        var complete = Panel("GameCompleteSplash", canvas, false).transform;
        Label("Game Complete", complete, 0, 250, "All levels complete");
        var completeScore = Label("Complete Score", complete, 0, 180);
        var completeTotal = Label("Complete Total Score", complete, 0, 130);
        Button("Complete Menu", complete, 0, -100, 200, 70, "Menu", Call(mh, "DisconnectFromGame", false));

        // online screens
        var slow = Panel("SlowConnectionScreen", canvas, false);
        var noInternet = Panel("NoInternetWarning", canvas, false);
        var searching = Panel("SearchingPeerScreen", canvas, false);
        var connecting = Panel("ConnectingToServer", canvas, false);

        // the update screen that GameUpdater hides when the levels are ready
        var update = Panel("UpdateScreen", canvas);
        // Unlike most panels here, the update screen starts active. GameUpdater gets its
        // CanvasGroup, and mh gets the same panel as UpdateScreen.
        var updateCg = update.AddComponent<CanvasGroup>();
        var editorText = Label("EditorModeText", update.transform, 0, -200, "Editor mode");
        var updater = Go("GameUpdater").AddComponent<GameUpdater>();
        updater._myCg = updateCg;
        updater.editorModeTextGo = editorText.gameObject;
        updater.progressBar = Ui("Progress", update.transform, 0, 0, 100, 100, false).AddComponent<ProgressBar.ProgressRadialBehaviour>();

        // popups
        var privacy = Panel("PrivacyPopup", canvas, false).transform;
        // The policy manager gets the privacy panel, which starts hidden.
        var policy = Go("PrivacyPolicyPopupManager").AddComponent<PrivacyPolicyPopupManager>();
        policy.policyPopupPanelGo = privacy.gameObject;
        Label("Privacy Text", privacy, 0, 100, "Please agree to the privacy policy");
        // Agree runs the policy handler and then hides the panel itself. Decline only calls its
        // handler and leaves the panel up.
        Button("Agree", privacy, -150, -100, 200, 70, null, Call(policy, "AgreeButtonClicked"), Call(privacy.gameObject, "SetActive", false));
        Button("Decline", privacy, 150, -100, 200, 70, null, Call(policy, "DoNotAgreeButtonClicked"));

        var popupPanel = Panel("Popup", canvas).transform;
        var popupCg = popupPanel.gameObject.AddComponent<CanvasGroup>();
        // The popup panel is active but starts invisible, letting clicks pass through and with its
        // controls unusable, until its CanvasGroup is changed.
        popupCg.alpha = 0; popupCg.interactable = false; popupCg.blocksRaycasts = false;
        var popup = popupPanel.gameObject.AddComponent<GlobalPopupActual>();
        popup.popupTitle = Label("Popup Title", popupPanel, 0, 150);
        popup.popupDescription = Label("Popup Description", popupPanel, 0, 50, "", 800, 120);
        Button("Close Popup", popupPanel, 0, -150, 200, 70, "Close", Call(popup, "ClosePopupPanel"));
        // GlobalPopup reaches the popup only through normalPopupMngr, which is set here.
        Go("GlobalPopup").AddComponent<GlobalPopup>().normalPopupMngr = popup;

        var pause = Panel("PauseScreen", canvas, false);
        Go("GUIManager").AddComponent<GUIManager>().PauseScreen = pause;

        var chat = Ui("ChatCanvas", canvas, 0, 0, Screen.width, Screen.height, false);
        var chatCg = chat.AddComponent<CanvasGroup>();
        // The chat canvas starts in the same invisible, click-through state as the popup.
        chatCg.alpha = 0; chatCg.blocksRaycasts = false; chatCg.interactable = false;
        var chatManager = chat.AddComponent<PretextChatManager>();
        chatManager.pretextChatMEssageGrid = Ui("MessageGrid", chat.transform, 0, -250, 600, 100, false);
        chatManager.bubbleRootTrns = Ui("Bubbles", chat.transform, 0, 0, 10, 10, false).transform;
        // Like the other prefabs, the bubble is built inside Engine.AssetScope.
        using (Engine.AssetScope()) chatManager.bubblePrefabGo = BubblePrefab();

        Go("QuitOnEscapeOrBack").AddComponent<QuitOnEscapeOrBack>();
        Go("PlatformBasedDataManager").AddComponent<PlatformBasedDataManager>();

        // ---- wiring ----
        mh.MainMenu = menu.gameObject;
        mh.UpdateScreen = update;
        mh.LevelScreen = levelScreen;
        mh.SlowConnectionScreen = slow;
        mh.noInternetWarning = noInternet;
        mh.SearchingPeerScreen = searching;
        mh.connectingToServerPanel = connecting;
        mh.PlayButton = play;
        mh.PlaySingleButton = playSingle;
        mh.PlayWithFriendButton = playFriend;
        mh.SwitchCharacterButton = switchButton;
        mh.SwitchCharacterFireboy = Sprite.Blank("SwitchFireboy");
        mh.SwitchCharacterWatergirl = Sprite.Blank("SwitchWatergirl");
        mh.ArrowGroup = arrows;
        mh.ButtonGroup = jumpGroup;
        mh.PlayerPrefabs = players;
        mh.PeerPrefabs = peers;
        mh.PeerNameLabel = peerLabel;
        mh.ScoreLabel = score;
        mh.singlePlayerRestartButton = singleRestart.gameObject;
        mh.multiplayerRestartButton = multiRestart.gameObject;
        // A single title label fills mh's title array.
        mh.titleTextArr = new[] { title };
        mh.darknessRingTrns = ring.transform;
        mh.DeadSound = AudioClip.Blank("Dead");
        mh.LevelFailedSound = AudioClip.Blank("LevelFailed");
        mh.LevelSuccessSound = AudioClip.Blank("LevelSuccess");

        levels.LevelSelectionScreen = levelScreen;
        levels.ScrollView = (RectTransform)scroll.transform;
        levels.LevelContainer = (RectTransform)container.transform;
        levels.ButtonPrefab = levelButton;
        levels.LoadingScreen = loading;
        levels.LoadingLevelIndicator = loadingLevel.gameObject;
        levels.LoadingPeerDataIndicator = loadingPeer.gameObject;
        levels.WaitingForSyncIndicator = waitingSync.gameObject;
        levels.RestartSplash = restart.gameObject;
        levels.PlayerRestartText = playerRestartText;
        levels.PeerRestartText = peerRestartText;
        levels.PlayerRestartOk = playerRestartOk.gameObject;
        levels.PlayerRestartNotOk = playerRestartNotOk.gameObject;
        levels.PeerRestartOk = peerRestartOk.gameObject;
        levels.PeerRestartNotOk = peerRestartNotOk.gameObject;
        levels.RestartLoading = restartLoading.gameObject;
        levels.ContinueSplash = cont.gameObject;
        levels.Score = scoreText;
        levels.TotalScore = totalText;
        levels.PlayerText = playerText;
        levels.PeerText = peerText;
        levels.PlayerOk = playerOk.gameObject;
        levels.PlayerNotOk = playerNotOk.gameObject;
        levels.PeerOk = peerOk.gameObject;
        levels.PeerNotOk = peerNotOk.gameObject;
        levels.NextLevelLoading = nextLoading.gameObject;
        levels.GameCompleteSplash = complete.gameObject;
        levels.CompleteScore = completeScore;
        levels.CompleteTotalScore = completeTotal;
        Online(canvas, mh, levels, connecting, chatManager);
        Ads(canvas, mh, singleRestart, multiRestart);
    }

    /// <summary>SnappyMapEditor with the 2D map manager, the prefab manager, both 2D placement controllers and the prefab groups.</summary>
    static SnappyMapEditor EditorStack(GameObject missingPrefab)
    {
        // Builds the 2D editor stack under one "SnappyMapEditor" object, with the managers and
        // placement controllers as its children, and returns the SnappyMapEditor component.
        var sme = Go("SnappyMapEditor");
        var editor = sme.AddComponent<SnappyMapEditor>();
        editor.prefabGroups = new List<PrefabGroup>();
        // Each group's only path is its own name, the same prefix Piece registers under.
        foreach (var g in PrefabGroups) editor.prefabGroups.Add(new PrefabGroup(g) { paths = new List<string> { g } });
        // "Blocks", the first group, is current at start. An empty PrefabGroups would make this
        // index throw.
        editor.currentPrefabGroup = editor.prefabGroups[0];
        var mapManager = Go("MapManager2D", sme.transform).AddComponent<MapManager2D>();
        mapManager.missingPrefabGo = missingPrefab;
        editor.mapManager = mapManager;
        var prefabManager = Go("PrefabManager", sme.transform).AddComponent<PrefabManager>();
        // The icon for a prefab with no preview is a blank 64 by 64 texture, the same size as the
        // block preview icons.
        prefabManager.missingIcon = new Texture2D(64, 64) { name = "MissingIcon" };
        editor.prefabManager = prefabManager;
        editor.simpleObjectPlacementController = Go("SimplePlacement", sme.transform).AddComponent<SimpleObjectPlacementController2D>();
        editor.advancedObjectPlacementController = Go("AdvancedPlacement", sme.transform).AddComponent<AdvancedObjectPlacementController2D>();
        return editor;
    }

    /// <summary>The editor's main menu, MainMenu2D or (3D) MainMenu, which have the same fields and handlers.</summary>
    static void MainMenu(bool threeD)
    {
        GameObject missingPrefab;
        using (Engine.AssetScope())
        {
            missingPrefab = new GameObject("Missing");
            // The 3D menu registers Shapes and builds EditorStack3D; the 2D one uses the level
            // pieces and EditorStack.
            if (threeD) Shapes(); else LevelPieces();
        }
        if (threeD) EditorStack3D(missingPrefab); else EditorStack(missingPrefab);
        var camera = Go("Main Camera", null, 0, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var canvas = Canvas("Canvas").transform;
        // The cast to MonoBehaviour gives both branches of the conditional one type, so menu can
        // hold either MainMenu or MainMenu2D.
        var menu = threeD ? (MonoBehaviour)Go("MainMenu").AddComponent<MainMenu>() : Go("MainMenu2D").AddComponent<MainMenu2D>();
        var main = Panel("Main", canvas).transform;
        Button("Map Editor", main, 0, 100, 300, 80, null, Call(menu, "MapEditor"));
        Button("Play Map", main, 0, 0, 300, 80, "Play", Call(menu, "MapSelector"));
        var select = Panel("MapSelection", canvas, false).transform;
        var preview = Ui("Preview", select, 0, 0, 256, 144, false).AddComponent<RawImage>();
        preview.texture = new Texture2D(256, 144) { name = "PreviewPlaceholder" };
        // Fields are set by name through Serialized rather than by member access. Because menu is
        // typed as MonoBehaviour, this is what lets one loop serve both menu types.
        foreach (var (field, value) in new (string, object)[] {
            ("mainMenu", main.gameObject), ("mapSelectionMenu", select.gameObject), ("mapText", Label("MapName", select, 0, 200)),
            ("descriptionText", Label("MapDescription", select, 0, 150)), ("authorText", Label("MapAuthor", select, 0, 100)), ("previewImage", preview) })
            Serialized(menu, field, value);
        Button("Previous Map", select, -250, 0, 100, 60, "<", Call(menu, "PreviousMap"));
        Button("Next Map", select, 250, 0, 100, 60, ">", Call(menu, "NextMap"));
        Button("Play Selected", select, -150, -200, 200, 70, "Play", Call(menu, "PlayMap"));
        Button("Cancel", select, 150, -200, 200, 70, null, Call(menu, "CancelMapSelector"));
    }

    /// <summary>
    /// Each skin gets a fresh animator controller named after the skin, its colour with full alpha,
    /// and a portrait sprite named after the skin plus "Portrait", for example "FirePortrait".
    /// </summary>
    static CharacterSkinClass Skin(string name, float r, float g, float b) => new CharacterSkinClass
    {
        charRootAnimator = new RuntimeAnimatorController { name = name },
        characterMainColor = new Color(r, g, b, 1),
        characterPortraitSprite = Sprite.Blank(name + "Portrait"),
    };

    /// <summary>A character: the one the player moves, or the partner ("peer").</summary>
    static GameObject Character(string name, CharacterType type, bool peer)
    {
        // Player and peer share the Player tag and layer, the body collider, animator, character
        // type, sprite children and feet. Only the movement and skin components depend on peer.
        var go = new GameObject(name) { tag = "Player", layer = ProjectSettings.Player };
        var rb = go.AddComponent<Rigidbody2D>();
        rb.freezeRotation = true;
        Box(go, 0.8f, 1.2f);
        var animator = go.AddComponent<Animator>();
        go.AddComponent<Lanterio_characterType>().thisCharacterType = type;
        var head = SpriteChild("Head", go.transform, 0, 0.3f);
        var body = SpriteChild("Body", go.transform, 0, -0.2f);
        var light = SpriteChild("Light", go.transform);
        var fx = Go("Fx", go.transform);
        // The feet sit 0.6 below the centre, half of the 1.2 body height and so at its bottom
        // edge. They are on their own Feet layer with a trigger box.
        var feet = Go("Feet", go.transform, 0, -0.6f);
        feet.layer = ProjectSettings.Feet;
        Box(feet, 0.6f, 0.2f, true);
        // The feet test only the Ground layer, which the stone, the physics box and the doors are
        // given.
        feet.AddComponent<CharacterFeetController>().groundCollLayers = 1 << ProjectSettings.Ground;
        var feetTrigger = feet.AddComponent<Lanterio_FeetTrigger>();
        // The feet trigger gets the character root and the peer flag, so one component serves both
        // kinds.
        feetTrigger._myRootTrns = go.transform;
        feetTrigger.isPeer = peer;
        // The player gets CorgiController and PlayerMovementController with its animator, ground
        // mask and speeds, plus a skin entry holding its animator, light sprite and effects root.
        if (!peer)
        {
            go.AddComponent<CorgiController>();
            go.AddComponent<CharacterBehavior>();
            var move = go.AddComponent<PlayerMovementController>();
            move._myAnimator = animator;
            move.characterFlipableSpriteArr = new[] { head, body };
            move.groundLayers = 1 << ProjectSettings.Ground;
            move.runSpeed = 20; move.slopeRunSpeed = 10; move.maxRunSpeed = 4;
            move.jumpSpeed = 1; move.jumpForceSpeed = 30; move.maxJumpHeight = 2.5f; move.maxJumpSpeed = 5;
            var skin = go.AddComponent<CharacterSkinEntry>();
            skin._myRootAnimator = animator;
            skin._myCharLight = light;
            skin._myCharPfxRootTrns = fx.transform;
        }
        else
        {
            // The peer gets the multiplayer controller and peer movement instead; its skin entry
            // is keyed by character type and gets head and body as its renderers.
            go.AddComponent<CorgiControllerMultiplayer>();
            go.AddComponent<PeerMovementController>().characterFlipableSpriteArr = new[] { head, body };
            var skin = go.AddComponent<PrefabSkinEntry>();
            skin.thisCharacterType = type;
            skin._myRenderers = new[] { head, body };
        }
        return go;
    }

    /// <summary>
    /// Sized 180 by 140 to match the level grid's cells. Its reward unlock button starts invisible
    /// and unclickable through its CanvasGroup, and pressing it calls RewardUnlockButtonPressed on
    /// the same LevelButton.
    /// </summary>
    static GameObject LevelButtonPrefab()
    {
        var go = Ui("LevelButton", null, 0, 0, 180, 140);
        var button = go.AddComponent<Button>();
        var lb = go.AddComponent<LevelButton>();
        lb._myLevelButton = button;
        lb.Text = Label("Number", go.transform, 0, 20, "", 160, 50);
        lb.ScoreText = Label("Best", go.transform, 0, -30, "", 160, 40);
        var reward = Ui("RewardUnlock", go.transform, 60, -50, 50, 40);
        lb.RewardUnlockButton = reward.AddComponent<Button>();
        lb.RewardUnlockButtonCG = reward.AddComponent<CanvasGroup>();
        lb.RewardUnlockButtonCG.alpha = 0;
        lb.RewardUnlockButtonCG.blocksRaycasts = false;
        lb.RewardUnlockButtonCG.interactable = false;
        lb.RewardUnlockButton.onClick.AddPersistentListener(lb, "RewardUnlockButtonPressed");
        return go;
    }

    /// <summary>
    /// The chat bubble prefab is a 200 by 60 panel with a CanvasGroup, a MessageTextEntry and a
    /// text child named "BubbleText".
    /// </summary>
    static GameObject BubblePrefab()
    {
        var go = Ui("Bubble", null, 0, 0, 200, 60);
        go.AddComponent<CanvasGroup>();
        go.AddComponent<MessageTextEntry>();
        Label("BubbleText", go.transform, 0, 0);
        return go;
    }
}
