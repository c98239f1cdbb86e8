// The start's scene builders: in code, what each scene file would hold, with the plainest settings
// that let every screen and round run (blank named textures, silent clips, styles with font sizes).
using GameStateModel;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Both the scene registration and NewGameState loop over this count, so the scene names
    /// TimeTrial1 to TimeTrial20 match the sceneName of each stage.
    /// </summary>
    public const int TimeTrialStageCount = 20;

    /// <summary>
    /// These prefabs are built once in Register and shared by every scene builder, so Register must
    /// run before any scene is built.
    /// </summary>
    private static Shuriken[] starPrefabs;
    private static OneshotTarget targetPrefab;
    private static KnockdownStack[] stackPrefabs;

    /// <summary>Registers every scene the code names and builds the prefabs once.</summary>
    public static void Register()
    {
        // An entry's index is its layer number, so GUIObjects is layer 8; the blank entries keep
        // the numbering of the others.
        LayerMask.layerNames = new string[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "GUIObjects" };
        Host.RegisterScene("MainMenu", BuildMainMenu);
        for (int i = 1; i <= TimeTrialStageCount; i++)
            Host.RegisterScene("TimeTrial" + i, BuildTimeTrial);
        Host.RegisterScene("Knockdown", BuildKnockdown);

        // The order here matches the names array in NewGameState, which takes starPrefabs[i] for
        // star i; the masses are 1, 2, 0.8 and 1.5.
        starPrefabs = new Shuriken[] { StarPrefab("Basic Star", 1f), StarPrefab("Heavy Star", 2f), StarPrefab("Swift Star", 0.8f), StarPrefab("Master Star", 1.5f) };
        targetPrefab = Prefab("Target").AddComponent<OneshotTarget>();
        // The target's collider is 1.5 by 1.5 by 1, much larger than a star's 0.3 cube.
        targetPrefab.collider.size = new Vector3(1.5f, 1.5f, 1f);
        stackPrefabs = new KnockdownStack[] { StackPrefab(3), StackPrefab(4) };
    }

    /// <summary>
    /// The textures are blank and carry only a name and a size; menus read that size, as Credits
    /// does for the menu icon's aspect.
    /// </summary>
    public static Texture2D Tex(string name, int width, int height)
    {
        Texture2D t = new Texture2D(width, height);
        t.name = name;
        return t;
    }

    private static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        // Prefabs are inactive and kept across scene loads, because they are built once in
        // Register while the scenes themselves are rebuilt on every load.
        go.active = false;
        Object.DontDestroyOnLoad(go);
        return go;
    }

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    private static Shuriken StarPrefab(string name, float mass)
    {
        GameObject go = Prefab(name);
        go.AddComponent<Collider>().size = new Vector3(0.3f, 0.3f, 0.3f);
        Shuriken star = go.AddComponent<Shuriken>();
        star.rigidbody.mass = mass;
        // The star's subObject is a Model child at the origin, and a Trail child hangs under
        // Model.
        star.subObject = Child(go, "Model", Vector3.zero).transform;
        Child(star.subObject.gameObject, "Trail", Vector3.zero);
        star.soundEffects = new AudioClip[] { new AudioClip("throw", 0.5f) };
        return star;
    }

    private static KnockdownStack StackPrefab(int pieces)
    {
        GameObject go = Prefab("Stack" + pieces);
        for (int i = 0; i < pieces; i++)
        {
            // The pieces are stacked at y = 0.5 + 1.05 i, so four pieces sit at 0.5, 1.55, 2.6 and
            // 3.65, each with a Rigidbody and a BaseTarget.
            GameObject piece = Child(go, "Piece" + (i + 1), new Vector3(0, 0.5f + i * 1.05f, 0));
            piece.AddComponent<Rigidbody>();
            piece.AddComponent<BaseTarget>();
        }
        // KnockdownStack goes on the root, where its Init finds the pieces' BaseTargets among its
        // children.
        return go.AddComponent<KnockdownStack>();
    }

    private static GameState NewGameState()
    {
        GameState state = new GameState();
        state.timeTrialStages = new Stage[TimeTrialStageCount];
        // Stage i gets cost 2i, level 1 + i/5 in integer division, and difficulty i, and only the
        // first stage is unlocked; for example i = 7 gives TimeTrial8, cost 14 and level 2, and i
        // = 19 gives level 4.
        for (int i = 0; i < TimeTrialStageCount; i++)
            state.timeTrialStages[i] = new Stage { type = GameType.TimeTrial, sceneName = "TimeTrial" + (i + 1), cost = 2 * i, level = 1 + i / 5, unlocked = i == 0, difficulty = i, sceneImage = Tex("stage" + (i + 1), 276, 158) };
        state.knockdownStages = new Stage[2];
        for (int i = 0; i < 2; i++)
            state.knockdownStages[i] = new Stage { type = GameType.Knockdown, sceneName = "Knockdown", level = 1, unlocked = true, difficulty = i, sceneImage = Tex("knockdown" + (i + 1), 276, 158) };
        string[] names = { "Basic Star", "Heavy Star", "Swift Star", "Master Star" };
        // The names, levels, costs, delays and speeds arrays are parallel and all read at the same
        // index i, so each needs one entry per star.
        int[] levels = { 1, 2, 3, 5 }, costs = { 0, 10, 20, 50 };
        float[] delays = { 0.5f, 0.8f, 0.3f, 0.2f }, speeds = { 1f, 0.8f, 1.2f, 1.3f };
        state.stars = new DataShuriken[names.Length];
        // Only Basic Star starts unlocked, and it costs 0.
        for (int i = 0; i < names.Length; i++)
            state.stars[i] = new DataShuriken { starName = names[i], unlocked = i == 0, level = levels[i], cost = costs[i], spawnDelay = delays[i], speedModifier = speeds[i], starPrefab = starPrefabs[i] };
        return state;
    }

    private static GUIStyle Style(int fontSize)
    {
        GUIStyle style = new GUIStyle();
        style.fontSize = fontSize;
        return style;
    }

    /// <summary>
    /// Every scene gets its camera, state manager, UI settings, audio and UI objects from here;
    /// menuScene only decides whether the menu shows at startup.
    /// </summary>
    private static void BuildCommon(bool menuScene)
    {
        GameObject cameraObject = new GameObject("Main Camera");
        // The MainCamera tag is what lets Camera.main find this camera, which BuildMainMenu and
        // Program.Screen both rely on.
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();

        GameStateManager stateManager = new GameObject("GameStateManager").AddComponent<GameStateManager>();
        // Each scene build creates its own new GameState for the manager.
        stateManager.currentState = NewGameState();
        stateManager.shareMessages = new string[] { "Look at this throw!", "Got one!", "Right on target!" };

        UISettings settings = new GameObject("UISettings").AddComponent<UISettings>();
        settings.textStyle = Style(12);
        settings.textStyle2x = Style(24);
        settings.largeTextStyle = Style(40);
        settings.menuTextStyle = Style(20);
        settings.menuTextStyle2x = Style(32);
        settings.announcementStyle = Style(40);
        settings.buttonStyle = Style(24);
        settings.menuButtonStyle = Style(24);
        // The menu button style is the only style given a background texture.
        settings.menuButtonStyle.normal.background = Tex("button", 256, 48);
        settings.loadSplash = new Texture2D[] { Tex("splash0", 960, 540), Tex("splash1", 960, 540), Tex("splash2", 960, 540), Tex("splash3", 960, 540) };
        settings.shadowColor = Color.black;

        GameObject audioObject = new GameObject("AudioManager");
        AudioManager audio = audioObject.AddComponent<AudioManager>();
        audio.bellSound = new AudioClip("bell", 1f);
        audio.throwSounds = new AudioClip[] { new AudioClip("throw", 0.5f) };
        audio.warningSound = new AudioClip("warning", 1f);
        audio.startSounds = new AudioClip[] { new AudioClip("start3", 0.5f), new AudioClip("start2", 0.5f), new AudioClip("start1", 0.5f), new AudioClip("go", 0.5f) };
        audio.buttonSounds = new AudioClip[] { new AudioClip("click", 0.2f) };
        audio.coinSound = new AudioClip("coin", 0.3f);
        // The chained assignment sets all four music and ambient flags to true.
        audio.playMusicOnStart = audio.loopMusic = audio.playAmbientOnStart = audio.loopAmbient = true;
        // Music and ambient managers live on child objects of the AudioManager's object, and
        // AudioManager holds references to them.
        audio.musicManager = Child(audioObject, "Music", Vector3.zero).AddComponent<MusicManager>();
        audio.musicManager.backgroundMusic = new AudioClip[] { new AudioClip("game music", 60f) };
        audio.musicManager.menuMusic = new AudioClip[] { new AudioClip("menu music", 60f) };
        audio.musicManager.finaleLoop = new AudioClip("finale", 10f);
        audio.ambientManager = Child(audioObject, "Ambient", Vector3.zero).AddComponent<AmbientManager>();
        audio.ambientManager.ambientSounds = new AudioClip[] { new AudioClip("wind", 20f) };

        GameObject ui = new GameObject("UI");
        UIManager manager = ui.AddComponent<UIManager>();
        manager.showMenuOnStartup = menuScene;
        manager.announcementColor = Color.yellow;
        // All menu screens are components on the single UI object, and each is also stored in its
        // field on MenuManager or UIManager.
        manager.menu = ui.AddComponent<MenuManager>();

        MainMenu mainMenu = manager.menu.mainMenu = ui.AddComponent<MainMenu>();
        mainMenu.muteButton = Tex("mute", 80, 80);
        mainMenu.unMuteButton = Tex("unmute", 80, 80);
        mainMenu.buttonText = new string[] { "Time Trial", "Halloween", "Knockdown", "Store", "Credits" };
        // buttonText and sceneNames are read by the same index, so both keep five entries in the
        // same order.
        mainMenu.sceneNames = new string[] { "timeTrialMenu", "halloweenMenu", "Knockdown", "inventoryMenu", "credits" };

        TimeTrialMenu stageList = manager.menu.timeTrialMenu = ui.AddComponent<TimeTrialMenu>();
        stageList.background = Tex("stage list background", 960, 540);
        stageList.levelFrame = Tex("level frame", 300, 265);
        stageList.lockIcon = Tex("lock", 100, 158);
        stageList.coinIcon = Tex("coin", 60, 60);
        stageList.starIcon = Tex("level star", 60, 60);
        stageList.menuIcon = Tex("menu", 124, 81);
        stageList.scrollIcon = Tex("scroll", 40, 60);
        stageList.emptyScrollIcon = Tex("empty scroll", 40, 60);

        InventoryMenu store = manager.menu.inventoryMenu = ui.AddComponent<InventoryMenu>();
        store.background = Tex("store background", 960, 540);
        store.menuIcon = Tex("menu", 124, 81);
        store.arrowIcon = Tex("arrow", 80, 80);
        store.coinIcon = Tex("coin", 60, 60);
        store.starLight = new GameObject("Star Light").AddComponent<Light>();
        store.starCam = new GameObject("Star Camera").AddComponent<Camera>();
        // The store's star camera stands at x = 100, away from the origin where the other scene
        // objects are placed.
        store.starCam.transform.position = new Vector3(100, 0, 0);

        Credits credits = manager.menu.credits = ui.AddComponent<Credits>();
        credits.background = Tex("credits background", 960, 540);
        credits.menuIcon = Tex("menu", 124, 81);
        credits.lines = new string[] { "Game design and code", "The team", "Music and sound", "The team", "Thanks for playing!" };

        manager.hud = ui.AddComponent<GameHUD>();
        manager.userHud = ui.AddComponent<UserHUD>();
        manager.userHud.scrollIcon = Tex("scroll", 40, 60);

        ScoreScreen score = manager.scoreScreen = ui.AddComponent<ScoreScreen>();
        score.scoreSplash = Tex("score splash", 960, 540);
        score.scoresButton = Tex("menu button", 124, 81);
        score.replayButton = Tex("replay button", 124, 81);
        score.shareButton = Tex("share button", 124, 81);
        score.continueButton = Tex("next button", 124, 81);
        score.rank = new Texture2D[] { Tex("rank 1", 160, 160), Tex("rank 2", 160, 160), Tex("rank 3", 160, 160) };
        score.ratingIcon = Tex("grade scroll", 100, 160);
        score.emptyRatingIcon = Tex("empty grade scroll", 100, 160);
        score.showActionNext = true;

        manager.startScreen = ui.AddComponent<StartScreen>();
        manager.startScreen.messageSequence = new string[] { "Get Ready!", "Three", "Two", "One" };
        manager.startScreen.finalMessage = "Time Up!";

        PauseScreen pause = manager.pauseScreen = ui.AddComponent<PauseScreen>();
        pause.background = Tex("pause background", 284, 540);
        pause.menuButton = Tex("menu button", 124, 81);
        pause.replayButton = Tex("replay button", 124, 81);
        pause.continueButton = Tex("continue button", 124, 81);
        pause.muteButton = Tex("mute", 124, 81);
        pause.unMuteButton = Tex("unmute", 124, 81);

        ShareMenu share = manager.shareScreen = ui.AddComponent<ShareMenu>();
        share.background = Tex("share background", 960, 540);
        share.frame = Tex("photo frame", 300, 265);
        share.coinIcon = Tex("coin", 60, 60);
        share.menuIcon = Tex("menu", 124, 81);

        manager.loadingScreen = ui.AddComponent<LoadingScreen>();
        manager.purchaseModal = ui.AddComponent<PurchaseModal>();
        manager.purchaseModal.modalBG = Tex("purchase modal", 450, 300);
        manager.purchaseModal.yesText = "Yes";
        manager.purchaseModal.noText = "No";
        manager.popupModal = ui.AddComponent<PopupModal>();
        manager.popupModal.modalBG = Tex("popup modal", 600, 512);
        manager.fltManager = ui.AddComponent<FloatingTextManager>();
    }

    private static void BuildMainMenu()
    {
        BuildCommon(true);
        // Camera.main here finds the camera that BuildCommon has just tagged, so BuildCommon must
        // run first.
        GameObject camera = Camera.main.gameObject;
        camera.transform.position = new Vector3(0, 2, -5);
        camera.AddComponent<SwayingCamera>();
        GameObject view = new GameObject("Menu View");
        view.transform.rotation = Quaternion.Euler(5, 0, 0);
        // CameraMotion is given as its destination a Menu View object tilted 5 degrees about x.
        camera.AddComponent<CameraMotion>().dest = view;
    }

    /// <summary>
    /// Both round scenes share this setup: a GameSettings object, a star spawn at (0, -1, 2), a hit
    /// plane at z = 10 and Basic Star as the base star.
    /// </summary>
    private static GameModeSettings BuildPlayfield(GameMode mode)
    {
        new GameObject("GameSettings").AddComponent<GameSettings>();
        mode.spawnPoint = new GameObject("Star Spawn").transform;
        mode.spawnPoint.position = new Vector3(0, -1, 2);
        mode.hitPlane = new GameObject("Hit Plane");
        mode.hitPlane.transform.position = new Vector3(0, 0, 10);
        mode.shurikenBase = starPrefabs[0];
        // The new GameModeSettings is stored in mode.settings and also returned, so callers can
        // set their mode's values on it.
        return mode.settings = mode.gameObject.AddComponent<GameModeSettings>();
    }

    private static void BuildTimeTrial()
    {
        BuildCommon(false);
        TimeTrialMode mode = new GameObject("TimeTrialMode").AddComponent<TimeTrialMode>();
        // Time trial uses one target prefab, the one built in Register.
        mode.targetPrefabs = new OneshotTarget[] { targetPrefab };
        GameModeSettings settings = BuildPlayfield(mode);
        // A 30-second countdown; 300 points both clears the stage and earn each scroll; each hit
        // is worth 50.
        settings.countdownDuration = 30;
        settings.minScoreToClear = 300;
        settings.scoreRequiredPerScroll = 300;
        settings.comboBonusMultiplier = 0.5f;
        settings.maxComboCount = 5;
        settings.maxTimeBetweenComboHits = 2;
        settings.accuracyBonusMultiplier = 0.5f;
        settings.targetHitValue = 50;
        // The four target spawn points sit at z = 10, the depth of the hit plane, two at y = 2 and
        // two at y = 0.
        Vector3[] places = { new Vector3(-4, 2, 10), new Vector3(4, 2, 10), new Vector3(-2, 0, 10), new Vector3(2, 0, 10) };
        foreach (Vector3 place in places)
            new GameObject("Target Spawn").AddComponent<TargetSpawnPoint>().transform.position = place;
    }

    private static void BuildKnockdown()
    {
        BuildCommon(false);
        KnockdownMode mode = new GameObject("KnockdownMode").AddComponent<KnockdownMode>();
        // Knockdown uses the 3-piece and 4-piece stacks built in Register, spawned from (0, -2,
        // 10).
        mode.stackPrefabs = stackPrefabs;
        mode.stackSpawnPoint = new GameObject("Stack Spawn").transform;
        mode.stackSpawnPoint.position = new Vector3(0, -2, 10);
        GameModeSettings settings = BuildPlayfield(mode);
        // Knockdown clears at 100 points and allows 6 throws; its time-bonus and unused-ammo
        // settings replace time trial's countdown and combo settings.
        settings.minScoreToClear = 100;
        settings.scoreRequiredPerScroll = 200;
        settings.accuracyBonusMultiplier = 1;
        settings.maxDurationForTimeBonus = 30;
        settings.timeBonusMultiplier = 10;
        settings.unusedAmmoBonusMultiplier = 20;
        settings.targetHitValue = 50;
        settings.ammoLimit = 6;
    }
}
