// The game's scenes as the build list holds them: each builder makes the objects of its scene with
// the game's own components and the inspector values that the code needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
    public const int FirstLevel = 5;
    public const int LevelCount = 20;

    // Build index = place in the list: GameManager's scene at 1, Level1_1..Level5_4 at 5..24, then
    // the scenes loaded by name only.
    public static readonly string[] BuildList = MakeBuildList();

    // ReadSceneNames.scenes: every scene but the last, six non-level scenes in all, so that Home's
    // loop over scenes.Length - 6 covers the 20 levels.
    public static readonly string[] SceneNames = MakeSceneNames();

    // Clips that loop: the player's run, idle, slides, rides and flight, the enemies' walk.
    public static readonly string[] LoopedClips = { "run", "idle", "slide", "wall", "rope", "push", "ski", "car", "fly", "walk" };

    // Where the player starts in every level, standing on the ground.
    public static readonly Vector3 LevelStart = new Vector3(0, 60, 0);

    static string[] MakeBuildList()
    {
        List<string> names = new List<string> { "Loading", "Main", "Video", "PreHome", "Home" };
        for (int i = 0; i < LevelCount; i++)
        {
            names.Add(LevelName(i));
        }
        names.Add("TutorialWindow");
        names.Add("Gallery");
        return names.ToArray();
    }

    static string[] MakeSceneNames()
    {
        string[] names = new string[BuildList.Length - 1];
        Array.Copy(BuildList, names, names.Length);
        return names;
    }

    // Level number i (0..19) as the code names it: "Level" + world + "_" + stage.
    public static string LevelName(int i)
    {
        return "Level" + (i / 4 + 1) + "_" + (i % 4 + 1);
    }

    public static bool IsLevel(int buildIndex)
    {
        return buildIndex >= FirstLevel && buildIndex < FirstLevel + LevelCount;
    }

    public static void Register()
    {
        Host.SetBuildList(BuildList);
        Host.RegisterScene("Loading", Loading);
        Host.RegisterScene("Main", MainScene);
        Host.RegisterScene("Video", Video);
        Host.RegisterScene("PreHome", PreHome);
        Host.RegisterScene("Home", Home);
        for (int i = 0; i < LevelCount; i++)
        {
            string name = LevelName(i);
            Host.RegisterScene(name, () => Level(name));
        }
        Host.RegisterScene("TutorialWindow", TutorialWindow);
        Host.RegisterScene("Gallery", Gallery);

        // The sprite collection's looping clips (the rest play once and then complete).
        Host.LoopedClips.UnionWith(LoopedClips);
        // The ledge grab is short: PlayerClimb starts the climb over when it has not ended in 0.2 s.
        Host.ClipLengths["climb"] = 0.15f;
        // The project's layer matrix: the player's shots (layer 19) start inside him (29) and pass
        // through him, as TankBoss also sets.
        Physics.IgnoreLayerCollision(19, 29);

        // PlayerDriving loads the car by path. The bullets are prefabs that the inspector names;
        // registered too, they are assets kept across loads whose clones come out active.
        Host.RegisterPrefab("CarAnimations", CarAnimations());
        Host.RegisterPrefab("Bullet", BulletPrefab("Bullet"));
        Host.RegisterPrefab("BulletBoss", BulletPrefab("BulletBoss"));
    }

    /// <summary>
    /// Starts the game as the engine does: the scenes registered and scene 1 loaded, which boots
    /// GameManager and goes on through Video to PreHome.
    /// </summary>
    public static void Boot()
    {
        Register();
        Application.LoadLevel(1);
        Host.Step(1f);
    }

    /// <summary>
    /// Enters a level as the map's Play does (Level1_1 past its video's Skip), steps until the level
    /// is set up and lets the player land on its ground. Returns the player.
    /// </summary>
    public static GameObject EnterLevel(string name)
    {
        GameManager gm = GameManager.Instance;
        gm.ChangeLevel(name);
        if (name == "Level1_1")
        {
            Host.Frame();
            gm.SendMessage("playVideo");
        }
        for (int i = 0; i < 250 && (Application.loadedLevelName != name || gm.loadingScreen.gameObject.activeSelf); i++)
        {
            Host.Frame();
        }
        GameObject player = Player();
        Land(player);
        Host.Frame();
        return player;
    }

    // ---- scene 0: the light scene between two others ----

    static void Loading()
    {
        Cam("LoadingSceneCamera", 380);
    }

    // ---- scene 1: GameManager, the player and the HUD, all kept across loads ----

    static void MainScene()
    {
        if (GameManagerObject() == null)
        {
            NewGameManager();
        }
        Player();
        if (HUD.instance == null)
        {
            NewHud();
        }
    }

    public static GameObject GameManagerObject()
    {
        if (GameManager.instance)
        {
            return GameManager.instance.gameObject;
        }
        return GameObject.Find("GameManager");
    }

    static GameObject NewGameManager()
    {
        GameObject go = Inactive("GameManager", null);
        GameManager gm = go.AddComponent<GameManager>();
        ReadSceneNames names = go.AddComponent<ReadSceneNames>();
        names.scenes = (string[])SceneNames.Clone();

        gm.logros = new List<LogrosEntity>();
        for (int i = 0; i < LevelCount; i++)
        {
            LogrosEntity logro = new LogrosEntity();
            logro.isActiveLevel = i == 0;
            gm.logros.Add(logro);
        }
        // options[0] music, options[1] sound effects, as the option checkboxes show them.
        gm.options = new bool[] { true, true };

        // The loading screen is a child, so it is kept with the manager.
        GameObject loading = Obj("LoadingScreen", go.transform, 0, 0, -10);
        gm.loadingScreen = AddCam(loading, 380);
        gm.loadingMessage = Text("LoadingMessage", loading.transform, "");
        gm.loadingMessage.gameObject.AddComponent<CultureForSprites>().keyString = "Loading";
        Sprite("LoadingAnimation", loading.transform);
        loading.SetActive(false);

        go.SetActive(true);
        return go;
    }

    static GameObject NewHud()
    {
        GameObject gmObj = GameManagerObject();
        GameManager gm = gmObj.GetComponent<GameManager>();

        // HUD.Awake keeps these two cameras across loads; "Black" is the game-over overlay.
        GameObject menuCam = Obj("HudCamera", null, 0, 0, -10);
        Camera menuCamera = AddCam(menuCam, 380);
        Sprite("Black", menuCam.transform).color = new Color(0, 0, 0, 0);
        GameObject boardCam = Obj("LevelBoardCamera", null, 0, 0, -10);
        Camera boardCamera = AddCam(boardCam, 380);

        GameObject root = Inactive("HUD_GUI", null);
        HUD hud = root.AddComponent<HUD>();
        hud.menuCamera = menuCamera;
        hud.levelBoardCamera = boardCamera;
        hud.coinSound = root.AddComponent<AudioSource>();
        hud.victorySound = Clip("victory");
        hud.glowExplosion = Obj("GlowExplosion", root.transform);

        // The playing HUD: pause button, hearts, coins and timer (ActivateHud switches it).
        GameObject panel = Obj("HUD", root.transform);
        hud.hud = panel.transform;
        tk2dButton pauseButton = Button("PauseButton", panel.transform, gmObj, "Pause");
        pauseButton.gameObject.AddComponent<AudioSource>();
        hud.pauseButton = pauseButton.gameObject;
        hud.lifeContainer = Obj("LifeContainer", panel.transform);
        hud.heart = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            hud.heart[i] = Sprite("Heart" + (i + 1), hud.lifeContainer.transform, i * 60).transform;
        }
        hud.coinContainer = Obj("CoinContainer", panel.transform);
        Sprite("CoinIcon", hud.coinContainer.transform);
        hud.coinText = Text("CoinText", hud.coinContainer.transform, "0");
        hud.timerText = Text("TimerText", panel.transform, "");

        // The level title that slides in at a level start.
        hud.go = Sprite("Go", root.transform, -1000).gameObject;
        hud.levelName = Text("LevelName", root.transform, "", -1000, -80);

        // The pause panel waits above the screen and slides 950 down.
        GameObject pause = Obj("PauseInterface", root.transform, 0, 950);
        hud.pauseInterface = pause;
        hud.continueTittle = Text("ContinueText", Button("Continue", pause.transform, gmObj, "Pause", null, 0, 100).transform, "");
        hud.homeTittle = Text("PauseHomeText", Button("PauseHome", pause.transform, gmObj, "ToHome", null, 0, 0).transform, "");
        hud.restartTittle = Text("PauseRestartText", Button("PauseRestart", pause.transform, gmObj, "RestartLevel", null, 0, -100).transform, "");
        hud.checkpointTittle1 = Text("PauseCheckpointText", Button("PauseCheckpoint", pause.transform, gmObj, "RestartLevelCheckPoint", null, 0, -200).transform, "");

        // The game-over panel waits above the screen and slides 880 down.
        GameObject over = Obj("GameOverInterface", root.transform, 0, 880);
        hud.gameOverInterface = over;
        hud.homeTittle2 = Text("GameOverHomeText", Button("GameOverHome", over.transform, gmObj, "ToHome", null, 0, 0).transform, "");
        hud.restartTittle2 = Text("GameOverRestartText", Button("GameOverRestart", over.transform, gmObj, "RestartLevel", null, 0, -100).transform, "");
        hud.checkpointTittle2 = Text("GameOverCheckpointText", Button("GameOverCheckpoint", over.transform, gmObj, "RestartLevelCheckPoint", null, 0, -200).transform, "");

        // The level board: time, best time, the three coins won and its buttons.
        GameObject board = Obj("LevelBoard", root.transform);
        board.AddComponent<Renderer>();
        board.AddComponent<tk2dSprite>();
        hud.levelBoardInterface = board;
        hud.levelBoardInterface2 = Sprite("LevelBoard2", board.transform).gameObject;
        hud.tittleLevelBoard = Sprite("BoardTitle", board.transform).gameObject;
        hud.timerLevelBoard = Text("BoardTime", Obj("BoardTimeRow", board.transform).transform, "");
        hud.bestTimeLevelBoard = Text("BoardBestTime", Obj("BoardBestTimeRow", board.transform).transform, "");
        GameObject buttons = Obj("BoardButtons", board.transform);
        hud.buttonsLevelBoard = buttons;
        hud.buttonHomeBoss = Button("BoardHome", buttons.transform, gmObj, "ToHome", null, -200);
        Button("BoardRestart", buttons.transform, gmObj, "RestartLevel", null, 0);
        Button("BoardNext", buttons.transform, gmObj, "NextLevel", null, 200);
        GameObject coins = Obj("BoardCoins", board.transform);
        hud.coinsLevelBoard = coins;
        hud.coinsAnimation = new tk2dSpriteAnimator[3];
        for (int i = 0; i < 3; i++)
        {
            tk2dSpriteAnimator coin = Animator("BoardCoin" + (i + 1), coins.transform, (i - 1) * 150);
            Obj("Glow", coin.transform).AddComponent<ParticleSystem>();
            hud.coinsAnimation[i] = coin;
        }

        // The loading screen is GameManager's.
        hud.loadingCamera = gm.loadingScreen;
        hud.loadingText = gm.loadingMessage.gameObject;
        hud.loadingAnimation = gm.loadingScreen.transform.Find("LoadingAnimation").gameObject;

        root.SetActive(true);
        return root;
    }

    // ---- the player: made once, kept across loads ----

    /// <summary>
    /// The player (made in scene 1 and kept across loads), made now at the level start if there is none.
    /// </summary>
    public static GameObject Player()
    {
        if (PlayerController.instance)
        {
            return PlayerController.instance.gameObject;
        }
        GameObject tagged = GameObject.FindGameObjectWithTag("Player");
        if (tagged)
        {
            return tagged;
        }
        return NewPlayer(LevelStart);
    }

    static GameObject NewPlayer(Vector3 position)
    {
        // Made inactive so that every component wakes with its fields set, as in a saved scene.
        GameObject p = Inactive("Player", null);
        p.tag = "Player";
        p.layer = 29;
        p.transform.position = position;

        CharacterController controller = p.AddComponent<CharacterController>();
        controller.height = 120;
        controller.radius = 30;
        Rigidbody body = p.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        p.AddComponent<Renderer>();
        tk2dSprite sprite = p.AddComponent<tk2dSprite>();
        // The ski draws him 20 smaller and the car 30 bigger than this.
        sprite.scale = new Vector3(100, 100, 1);
        tk2dSpriteAnimator animator = p.AddComponent<tk2dSpriteAnimator>();
        AudioSource voice = p.AddComponent<AudioSource>();

        GameObject effect = Obj("Effect", p.transform, 0, 0, -5);
        effect.AddComponent<Renderer>();
        tk2dSprite effectSprite = effect.AddComponent<tk2dSprite>();
        tk2dSpriteAnimator effectAnimator = effect.AddComponent<tk2dSpriteAnimator>();
        tk2dSprite shadow = Sprite("Shadow", p.transform, 0, -50, 5);
        GameObject feet = Obj("Feet", p.transform, 0, -50);
        feet.layer = 29;
        CapsuleCollider feetCollider = feet.AddComponent<CapsuleCollider>();
        // The feet meet what they step into as a trigger (the sloth and the crow hurt him there).
        feetCollider.isTrigger = true;
        feet.AddComponent<PlayerFeetCollision>();

        p.AddComponent<AnimationManager>();
        SoundsManager sounds = p.AddComponent<SoundsManager>();
        sounds.source = voice;
        Placeholders(sounds);
        p.AddComponent<PlayerManager>();
        BulletManager bullets = p.AddComponent<BulletManager>();
        bullets.prefabBullet = Resources.Load("Bullet") as GameObject;
        p.AddComponent<Movement>();
        p.AddComponent<PlayerRunning>();
        p.AddComponent<PlayerJumping>();
        p.AddComponent<PlayerWallSlide>();
        p.AddComponent<PlayerSliding>();
        p.AddComponent<PlayerClimb>();
        p.AddComponent<PlayerDamage>();
        p.AddComponent<PlayerHandrail>();
        p.AddComponent<PlayerFly>();
        p.AddComponent<PlayerCannon>();
        p.AddComponent<PlayerRope>();
        p.AddComponent<PlayerPush>();
        p.AddComponent<PlayerDriving>();
        p.AddComponent<PlayerSki>();
        p.AddComponent<PlayerBigJump>();
        p.AddComponent<PlayerSwingPendulum>();
        p.AddComponent<SimpleAttack>();
        p.AddComponent<AirAttack>();

        // After the behaviours that move the player and before the input controllers that
        // PlayerController adds, so that a frame's ground contact follows its moves and comes
        // before a jump that its input starts. Off until switched on.
        p.AddComponent<GroundPhysics>().enabled = false;
        p.AddComponent<LevelPhysics>().enabled = false;

        // The keys work beside the swipes, as on the scene's player; changeController(Keyboard)
        // finds this one.
        KeyboardController.instance = p.AddComponent<KeyboardController>();

        // Last: its Awake adds the input controllers and finds Movement by the name "Player".
        PlayerController pc = p.AddComponent<PlayerController>();
        pc.spawnPoint = position;
        pc.davidController = controller;
        pc.feetCollider = feetCollider;
        pc.rigibody = body;
        pc.speed = 600;
        pc.airControl = 1;
        pc.jumpSpeed = 1200;
        pc.davidSprite = sprite;
        pc.davidAnimation = animator;
        pc.effectSprite = effectSprite;
        pc.effectAnimation = effectAnimator;
        pc.shadow = shadow;

        p.SetActive(true);
        return p;
    }

    /// <summary>
    /// The player lands on the ground (the level's "Ground" when none is named): his feet are put
    /// on its top, he is grounded, and his controller hits it from above.
    /// </summary>
    public static void Land(GameObject player, GameObject ground = null)
    {
        if (ground == null)
        {
            ground = GameObject.Find("Ground");
        }
        CharacterController controller = player.GetComponent<CharacterController>();
        BoxCollider box = ground == null ? null : ground.GetComponent<BoxCollider>();
        if (controller != null && box != null)
        {
            float top = ground.transform.position.y + box.center.y + box.size.y / 2;
            Vector3 p = player.transform.position;
            player.transform.position = new Vector3(p.x, top + controller.height / 2, p.z);
        }
        Host.Ground(player, true);
        if (ground)
        {
            Host.ControllerHit(player, ground, Vector3.up);
        }
    }

    /// <summary>
    /// The level's ground as the physics would have it, for the moves of one frame: while the
    /// player's feet are on the top of "Ground" (or under it) and he is not going up, he stands
    /// there, grounded, and his controller hits it, as Unity's CharacterController.Move does each
    /// frame; above it (a jump) he is not grounded. Returns whether he stands on it.
    /// </summary>
    public static bool GroundContact(GameObject player)
    {
        GameObject ground = GameObject.Find("Ground");
        if (ground == null || !player.activeInHierarchy)
        {
            return false;
        }
        CharacterController controller = player.GetComponent<CharacterController>();
        BoxCollider box = ground.GetComponent<BoxCollider>();
        if (controller == null || !controller.enabled || box == null)
        {
            return false;
        }
        Vector3 p = player.transform.position;
        Vector3 center = ground.transform.position + box.center;
        float top = center.y + box.size.y / 2;
        float feet = p.y - controller.height / 2;
        if (Mathf.Abs(p.x - center.x) <= box.size.x / 2 && feet <= top + 0.5f && controller.velocity.y <= 0)
        {
            if (feet < top)
            {
                player.transform.position = new Vector3(p.x, top + controller.height / 2, p.z);
            }
            Host.Ground(player, true);
            Host.ControllerHit(player, ground, Vector3.up);
            return true;
        }
        // Off the ground he is not grounded, though the last move (upward) already left Below unset.
        Host.Ground(player, false);
        return false;
    }

    // ---- scene 2: the intro video and its verse ----

    static void Video()
    {
        GameObject gmObj = GameManagerObject();
        GameObject cam = Obj("VideoCamera", null, 0, 0, -10);
        GameObject go = Inactive("Video", null);
        Video video = go.AddComponent<Video>();
        video.cameraVideo = AddCam(cam, 380);
        video.messageTittle = Text("Verse", go.transform, "", 0, 100);
        video.messageRefTittle = Text("VerseRef", go.transform, "", 0, 0);
        video.skipButton = Button("Skip", go.transform, gmObj, "playVideo", null, 400, -300);
        video.skipTittle = Text("SkipText", video.skipButton.transform, "");
        go.SetActive(true);
    }

    // ---- scene 3: the main menu with its options panel ----

    static void PreHome()
    {
        GameObject gmObj = GameManagerObject();
        GameObject cam = Obj("Main Camera", null, 440, 0, -10);
        cam.tag = "MainCamera";
        AddCam(cam, 380);

        GameObject go = Inactive("PreHome", null);
        PreHome menu = go.AddComponent<PreHome>();
        menu.musicBK = go.AddComponent<AudioSource>();
        menu.musicBK.loop = true;
        menu.musicBK.clip = Clip("menuMusic");
        menu.background = new Texture2D(2400, 1200);

        menu.playButton = Text("PlayText", MenuButton("Play", go, gmObj, "HomePlay", null, 440, 0).transform, "");
        menu.optionsButton = Text("OptionsText", MenuButton("Options", go, gmObj, "HomeOptions", null, 440, -100).transform, "");
        menu.galleryButton = Text("GalleryText", MenuButton("GalleryButton", go, gmObj, "ChangeLevel", "Gallery", 440, -200).transform, "");
        menu.creditsButton = Text("CreditsText", MenuButton("Credits", go, gmObj, "credits", null, 440, -300).transform, "");
        MenuButton("Help", go, gmObj, "ShowHelp", "0", 700, -300);
        MenuButton("Help1", go, gmObj, "ShowHelp", "1", 700, -200);

        // The options panel, to the left, where HomeOptions slides the camera.
        menu.optionsTittle = Text("OptionsTitle", go.transform, "", -1010, 250);
        menu.galleryTittle = Text("GalleryTitle", go.transform, "", -1010, -250);
        menu.musicTittle = Text("MusicText", go.transform, "", -1200, 100);
        menu.fbxTittle = Text("SFXText", go.transform, "", -1200, 0);
        menu.languageTittle = Text("LanguageText", go.transform, "", -1200, -100);
        menu.buttonMusic = MenuButton("Music", go, gmObj, "musicActive", null, -900, 100).GetComponent<tk2dSprite>();
        menu.buttonFX = MenuButton("SFX", go, gmObj, "fxActive", null, -900, 0).GetComponent<tk2dSprite>();
        MenuButton("Language", go, gmObj, "ChangeLanguage", null, -900, -100);
        MenuButton("CheckMusic", go, gmObj, "CheckOption", "sound", -800, 100).gameObject.AddComponent<CheckState>();
        MenuButton("CheckSFX", go, gmObj, "CheckOption", "sfx", -800, 0).gameObject.AddComponent<CheckState>();
        MenuButton("Back", go, gmObj, "HomeBack", null, -1300, -300);

        go.SetActive(true);
    }

    // A menu button with its press sound (PreHome.setFX turns its volume).
    static tk2dButton MenuButton(string name, GameObject parent, GameObject target, string message, string parameter, float x, float y)
    {
        tk2dButton button = Button(name, parent.transform, target, message, parameter, x, y);
        button.buttonDownSound = Clip("button");
        button.gameObject.AddComponent<AudioSource>();
        return button;
    }

    // ---- scene 4: the world map ----

    static void Home()
    {
        GameObject gmObj = GameManagerObject();
        GameObject menuCam = Obj("HomeCamera", null, 0, 0, -10);
        Camera menuCamera = AddCam(menuCam, 380);
        menuCam.AddComponent<AudioSource>().loop = true;
        GameObject backCam = Obj("BackgroundCamera", null, 0, 0, -10);
        Camera backgroundCamera = AddCam(backCam, 40);

        // Back to the main menu.
        tk2dButton back = MenuButton("HomeBack", menuCam, gmObj, "PreHomeDelegate", null, -400, -250);

        // The map: five islands of four levels; the level buttons ask GameManager to open their
        // info box.
        GameObject map = Obj("Map", null);
        GameObject[] islands = new GameObject[5];
        for (int w = 0; w < 5; w++)
        {
            islands[w] = Sprite("Island" + (w + 1), map.transform, -40 + w * 20, 0, 1).gameObject;
            tk2dTextMesh count = Text("CoinsWorld" + (w + 1), islands[w].transform, "0", 0, -8);
            count.gameObject.AddComponent<CoinsLevelCount>().level = w + 1;
        }
        for (int i = 0; i < LevelCount; i++)
        {
            string name = LevelName(i);
            tk2dButton level = Button(name, map.transform, gmObj, "LoadLevelButton", name, -46 + (i / 4) * 20 + (i % 4) * 4, (i % 2 == 0) ? -3 : 3);
            level.GetComponent<tk2dSprite>().SetSprite((i + 1) % 4 == 0 ? "butt_boss" : "butt_1");
        }

        GameObject background = Inactive("Background", map.transform);
        ZoomPanCamera zoom = background.AddComponent<ZoomPanCamera>();
        zoom.backButton = back;
        zoom.dissmisSound = background.AddComponent<AudioSource>();
        zoom.selectedCamera = backgroundCamera;
        background.SetActive(true);

        GameObject go = Inactive("Home2", null);
        Home home = go.AddComponent<Home>();
        home.menuCamera = menuCamera;
        home.backgroundCamera = backgroundCamera;
        home.islands = islands;
        home.startPoint = GameObject.Find("Level1_1");
        home.guiSkin = new GUISkin();
        home.soundEffect = go.AddComponent<AudioSource>();
        home.backButton = back;
        home.backButtonTittle = Text("HomeBackText", back.transform, "");
        home.davidTag = Button("DavidTag", map.transform, gmObj, "LoadLevelButton", "Level1_1", 0, 6).gameObject;
        home.coinsCounterImage = Sprite("CoinsCounter", menuCam.transform, 400, 250).gameObject;
        home.coinsCounter = Text("CoinsCounterText", home.coinsCounterImage.transform, "0");
        home.LevelTittle = Text("LevelTitle", menuCam.transform, "", 0, 250);
        home.Message = Text("Message", menuCam.transform, "");
        GameObject light = Obj("ButtonLight", go.transform);
        light.AddComponent<Renderer>();
        home.buttonLightEffect = light.AddComponent<tk2dAnimatedSprite>();

        // The info box: the level's name, best time and coins, and its Play button.
        GameObject box = Obj("LevelSelectorBox", menuCam.transform);
        home.levelSelectorBox = box;
        home.levelSelectorImage = Sprite("LevelSelectorImage", box.transform);
        home.levelImage = Sprite("LevelImage", box.transform, 0, 50);
        home.levelTittleBox = Text("LevelTitleBox", box.transform, "", 0, 150);
        home.timmerBox = Text("TimeBox", box.transform, "", 0, -50);
        home.coins = new tk2dSprite[3];
        for (int i = 0; i < 3; i++)
        {
            home.coins[i] = Sprite("BoxCoin" + (i + 1), box.transform, (i - 1) * 60, -100);
        }
        home.playButton = Button("PlayLevel", box.transform, gmObj, "LoadLevelButtonSelector", null, 0, -170);
        home.playButton.buttonDownSound = Clip("button");
        home.playButton.gameObject.AddComponent<AudioSource>();
        Button("LevelImageButton", home.levelImage.transform, go, "loadLevel", null);
        go.SetActive(true);

        // The older info panel and home button of the map.
        GameObject infoObj = Inactive("LevelInfo", menuCam.transform);
        LevelInfo info = infoObj.AddComponent<LevelInfo>();
        info.world = Sprite("LevelInfoWorld", infoObj.transform).transform;
        info.tWorld = Text("LevelInfoWorldText", infoObj.transform, "");
        info.tLevel = Text("LevelInfoLevelText", infoObj.transform, "");
        info.tCoins = Text("LevelInfoCoinsText", infoObj.transform, "");
        info.coins = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            info.coins[i] = Sprite("LevelInfoCoin" + (i + 1), infoObj.transform).gameObject;
            info.coins[i].SetActive(false);
        }
        infoObj.SetActive(true);
        GameObject homeButton = Obj("HomeButton", menuCam.transform);
        Sprite("HomeButtonSprite", homeButton.transform);
        homeButton.AddComponent<HomeButton>();
    }

    // ---- scenes 5..24: the levels ----

    static void Level(string name)
    {
        int index = Array.IndexOf(BuildList, name);
        bool boss = (index - 4) % 4 == 0;
        Vector3 start = LevelStart;

        // The game camera with the level's music; HUD.StartLevel and the player find it by name.
        GameObject camObj = Inactive("CamaraJuego", null);
        camObj.transform.position = new Vector3(start.x, start.y, -100);
        AddCam(camObj, 380);
        AudioSource music = camObj.AddComponent<AudioSource>();
        music.loop = true;
        music.clip = Clip("music");
        camObj.AddComponent<CameraScrolling>();
        camObj.AddComponent<CameraFocus>();
        camObj.SetActive(true);
        AddCam(Obj("Layer3Parallax", camObj.transform, 0, 0, 50), 400);

        GameObject ground = Obj("Ground", null, start.x + 9000, start.y - 110);
        ground.AddComponent<BoxCollider>().size = new Vector3(20000, 100, 100);

        GameObject particles = Inactive("ParticlesManager", null);
        ParticlesManager effects = particles.AddComponent<ParticlesManager>();
        effects.particles = new ParticleSystem[3];
        for (int i = 0; i < 3; i++)
        {
            effects.particles[i] = Obj("Effect" + i, particles.transform).AddComponent<ParticleSystem>();
        }
        particles.SetActive(true);

        Obj("EnemyManager", null).AddComponent<EnemyManager>().enemies = new EnemyController[0];
        HintPanel();

        if (!boss)
        {
            for (int i = 0; i < 3; i++)
            {
                Coin("Coin" + (i + 1), new Vector3(start.x + 400 * (i + 1), start.y + 40, 0));
            }
        }
        CheckPoint("CheckPoint", new Vector3(start.x + 2000, start.y, 0));
        Finish("Finish", new Vector3(start.x + 4000, start.y - 60, 0), boss);

        if (boss)
        {
            Boss(name, camObj.transform);
        }

        // The kept player starts here at the level start (PlayerManager.preparePlayer).
        GameObject player = Player();
        player.GetComponent<PlayerController>().spawnPoint = start;
        player.transform.position = start;

        // The first level's lessons: the first help where the player starts, then the jump.
        if (name == "Level1_1")
        {
            Lesson(0, start);
            Lesson(4, new Vector3(start.x + 300, start.y, 0));
        }
        else if (name == "Level1_2")
        {
            EnemiesAhead(start);
        }
    }

    // A lesson (an armed HintTrigger) on a trigger box across the way.
    static void Lesson(int lesson, Vector3 position)
    {
        HintTrigger hint = Marker("Hint" + lesson, 0, "Untagged", position).AddComponent<HintTrigger>();
        hint.entrando = true;
        hint.helpNumber = lesson;
    }

    // Two walkers on the ground ahead and a crow above them, brought in on the level's first
    // frame, once their Start has parked them.
    static void EnemiesAhead(Vector3 start)
    {
        Vector3[] at =
        {
            new Vector3(start.x + 600, start.y, 0),
            new Vector3(start.x + 1400, start.y, 0),
            new Vector3(start.x + 1000, start.y + 100, 0),
        };
        Enemy("Chunk", Enemies.Chunk, at[0]);
        Enemy("Sloth", Enemies.Sloth, at[1]);
        Enemy("Crow", Enemies.Crow, at[2]);
        EnemyManager.Instance.StartCoroutine(BringIn(at));
    }

    static IEnumerator BringIn(Vector3[] at)
    {
        yield return null;
        for (int i = 0; i < at.Length; i++)
        {
            EnemyManager.Instance.setEnemyPosition(at[i], i);
        }
    }

    // The lesson panel (HintsManager) that waits below the screen.
    static void HintPanel()
    {
        GameObject go = Inactive("TutorialHint", null);
        HintsManager hints = go.AddComponent<HintsManager>();
        GameObject panel = Obj("HelpHint", go.transform, 0, -1000);
        hints.HelpHint = panel.transform;
        hints.text = Text("HintText", panel.transform, "");
        hints.sprite = Sprite("HintSprite", panel.transform, 0, 100);
        Button("HintClose", panel.transform, GameManagerObject(), "HintClose", null, 400, 200);
        go.SetActive(true);
    }

    /// <summary>
    /// A coin (tagged "Coin", under its holder as GameManager.RemoveCoin expects) at position.
    /// </summary>
    public static GameObject Coin(string name, Vector3 position)
    {
        GameObject holder = Obj(name + "Holder", null, position.x, position.y, position.z);
        GameObject go = Inactive(name, holder.transform);
        go.tag = "Coin";
        go.AddComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<Renderer>();
        PlayerTriggerCoin coin = go.AddComponent<PlayerTriggerCoin>();
        coin.coinSprite = go.AddComponent<tk2dSprite>();
        coin.coinAnimation = go.AddComponent<tk2dSpriteAnimator>();
        coin.coinSound = go.AddComponent<AudioSource>();
        coin.coinSound.clip = Clip("coin");
        coin.glow = Obj("Glow", go.transform).AddComponent<ParticleSystem>();
        coin.glowExplosion = Obj("GlowExplosion", go.transform);
        coin.pt = ParticlesManager.Instance;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// A checkpoint (PlayerCheckPoint) with its sheep, cage and text.
    /// </summary>
    public static GameObject CheckPoint(string name, Vector3 position)
    {
        GameObject go = Inactive(name, null);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = true;
        PlayerCheckPoint check = go.AddComponent<PlayerCheckPoint>();
        check.sheepSprite = Sprite("Sheep", go.transform);
        check.sheepAnimation = check.sheepSprite.gameObject.AddComponent<tk2dSpriteAnimator>();
        check.cage = Sprite("Cage", go.transform);
        check.checkpointText = Text("CheckpointText", go.transform, "", 0, 150);
        check.conffeti = Obj("Confetti", go.transform).AddComponent<ParticleSystem>();
        check.soundEffect = go.AddComponent<AudioSource>();
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// The level's end (FinishLevel): its platform, animation and particles.
    /// </summary>
    public static GameObject Finish(string name, Vector3 position, bool bossLevel)
    {
        GameObject go = Inactive(name, null);
        go.transform.position = position;
        FinishLevel finish = go.AddComponent<FinishLevel>();
        finish.bossLevel = bossLevel;
        finish.box = go.AddComponent<BoxCollider>();
        finish.box.isTrigger = true;
        finish.plataform = Sprite("FinishPlatform", go.transform);
        finish.animationFinish = Animator("FinishAnimation", go.transform);
        finish.particles = Obj("FinishParticles", go.transform).AddComponent<ParticleSystem>();
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// A marker that bosses or the player meet: a trigger box on that layer with that tag.
    /// </summary>
    public static GameObject Marker(string name, int layer, string tag, Vector3 position, Transform parent = null)
    {
        GameObject go = Obj(name, parent);
        go.transform.position = position;
        go.layer = layer;
        go.tag = tag;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(50, 500, 100);
        return go;
    }

    /// <summary>
    /// An enemy (EnemyController of that kind, named uniquely as EnemyFactory needs) added to the
    /// level's EnemyManager; it starts parked until EnemyManager.setEnemyPosition brings it in.
    /// </summary>
    public static EnemyController Enemy(string name, Enemies kind, Vector3 position, bool dark = false)
    {
        GameObject go = Inactive(name, null);
        go.transform.position = position;
        go.layer = kind == Enemies.Crow ? 27 : 20;
        // A walker as tall as the player, a crow half that.
        CapsuleCollider body = go.AddComponent<CapsuleCollider>();
        body.radius = kind == Enemies.Crow ? 30 : 40;
        body.height = kind == Enemies.Crow ? 60 : 120;
        Rigidbody rigid = go.AddComponent<Rigidbody>();
        // Walkers are set on the ground and keep their height; the crow flies.
        rigid.useGravity = false;
        go.AddComponent<Renderer>();
        tk2dSprite sprite = go.AddComponent<tk2dSprite>();
        tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();

        EnemyController enemy = go.AddComponent<EnemyController>();
        enemy.enemy = kind;
        enemy.isDark = dark;
        enemy.enemyCollider = body;
        enemy.rigibody = rigid;
        enemy.enemyAnimation = animator;
        enemy.enemyAnimationSprite = sprite;
        enemy.feetCollider = Obj("Feet", go.transform, 0, -40).AddComponent<SphereCollider>();
        enemy.effectAnimation = Animator("Effect", go.transform);
        enemy.effectAnimationHit = Animator("EffectHit", go.transform);
        enemy.shadow = Sprite("Shadow", go.transform, 0, -50);
        enemy.enemySounds = Obj("Sounds", go.transform).AddComponent<AudioSource>();
        enemy.enemyVoice = Obj("Voice", go.transform).AddComponent<AudioSource>();
        enemy.soundHit = Clip("hit");
        enemy.soundFall = Clip("fall");
        enemy.soundVoiceHit = Clip("voicehit");
        enemy.soundVoiceDie = Clip("voicedie");
        go.SetActive(true);

        EnemyManager manager = EnemyManager.Instance;
        List<EnemyController> all = new List<EnemyController>(manager.enemies ?? new EnemyController[0]);
        all.Add(enemy);
        manager.enemies = all.ToArray();
        return enemy;
    }

    // The boss of a boss level, its checkpoint marker "BCheck" and its marker holder.
    static void Boss(string level, Transform gameCamera)
    {
        Vector3 at = new Vector3(LevelStart.x - 600, LevelStart.y, 0);
        Obj("BCheck", null, at.x, at.y);
        GameObject triggers = Obj("BossTriggers", null);
        switch (level)
        {
            case "Level1_4":
            {
                // The robot drops in from above and starts when it meets the ground.
                GameObject go = BossObject("Robot", at + Vector3.up * 400);
                Rigidbody body = go.AddComponent<Rigidbody>();
                RobotBoss robot = go.AddComponent<RobotBoss>();
                WireBoss(robot, body);
                // The robot's size; a trigger, as its code meets the player (layer 29) in OnTriggerEnter.
                robot.BossCollider.isTrigger = true;
                robot.BossCollider.radius = 100;
                robot.BossCollider.height = 200;
                robot.speed = 100;
                robot.jumpSpeed = 600;
                robot.wheel = Sprite("Wheel", go.transform, 0, -60);
                robot.wheel.gameObject.AddComponent<PlayerCarWheel>();
                robot.triggers = triggers;
                robot.gameCamera = gameCamera;
                robot.bossSound = go.AddComponent<AudioSource>();
                Placeholders(robot);
                go.SetActive(true);
                // The end, short of the level's Finish, where the running player is still ahead.
                Marker("RobotEnd", 2, "Explosion", new Vector3(LevelStart.x + 3500, LevelStart.y, 0), triggers.transform);
                break;
            }
            case "Level2_4":
            {
                GameObject go = BossObject("TankBoss", at);
                TankBoss tank = go.AddComponent<TankBoss>();
                WireBoss(tank, go.AddComponent<Rigidbody>());
                tank.rigibody.isKinematic = true;
                tank.speed = 500;
                tank.bossController = go.AddComponent<CharacterController>();
                tank.bossController.radius = tank.BossCollider.radius = 100;
                tank.bossController.height = tank.BossCollider.height = 200;
                tank.wheel1 = Sprite("Wheel1", go.transform, -60, -60).gameObject.AddComponent<PlayerCarWheel>();
                tank.wheel2 = Sprite("Wheel2", go.transform, 60, -60).gameObject.AddComponent<PlayerCarWheel>();
                tank.gameCamera = gameCamera;
                tank.bossSound = go.AddComponent<AudioSource>();
                go.AddComponent<BulletManager>().prefabBullet = Resources.Load("BulletBoss") as GameObject;
                Placeholders(tank);
                go.SetActive(true);
                // Its Start makes it ignore the ground's layer 0: it drives on a road of its own,
                // level with the ground, so it stands there from the start.
                Land(go);
                // On its way it fires from a point, and it blows up at its end ahead of the Finish.
                Marker("ShotPoint", 26, "Boss", new Vector3(LevelStart.x + 1000, LevelStart.y, 0), triggers.transform).AddComponent<TriggerBulletBoss>();
                Marker("ExplosionPoint", 26, "Explosion", new Vector3(LevelStart.x + 3000, LevelStart.y, 0), triggers.transform);
                break;
            }
            case "Level3_4":
            {
                GameObject go = BossObject("BearBoss", at);
                BearBoss bear = go.AddComponent<BearBoss>();
                WireBoss(bear, go.AddComponent<Rigidbody>());
                bear.rigibody.isKinematic = true;
                bear.speed = 550;
                bear.jumpSpeed = 1200;
                bear.bossController = go.AddComponent<CharacterController>();
                bear.bossController.height = 200;
                bear.bossController.radius = 60;
                // The body that catches the player: a trigger a little wider than the controller.
                bear.BossCollider.isTrigger = true;
                bear.BossCollider.height = 200;
                bear.BossCollider.radius = 80;
                bear.gameCamera = gameCamera;
                bear.bossSound = go.AddComponent<AudioSource>();
                GameObject pathObj = Obj("BearPath", null);
                bear.path = pathObj.AddComponent<iTweenPath>();
                bear.path.pathName = "BearPath";
                bear.path.nodes = new List<Vector3> { new Vector3(3000, 800, 0), new Vector3(5000, 1000, 0), new Vector3(7000, 600, 0) };
                go.AddComponent<BulletManager>().prefabBullet = Resources.Load("BulletBoss") as GameObject;
                Placeholders(bear);
                go.SetActive(true);

                // It stops to attack just after its start (the player's time to set off), and ends
                // the fight at its Finish, short of the level's.
                Marker("Roar", 2, "Damage", new Vector3(LevelStart.x - 400, LevelStart.y, 0), triggers.transform);
                Marker("End", 2, "Finish", new Vector3(LevelStart.x + 3700, LevelStart.y, 0), triggers.transform);
                break;
            }
            case "Level4_4":
            {
                GameObject go = BossObject("LionBoss", at);
                LionBoss lion = go.AddComponent<LionBoss>();
                WireBoss(lion, go.AddComponent<Rigidbody>());
                lion.rigibody.isKinematic = true;
                lion.speed = 550;
                lion.jumpSpeed = 1200;
                lion.bossController = go.AddComponent<CharacterController>();
                // A lion's body: the controller stands on the ground, the trigger catches the player.
                lion.bossController.radius = 60;
                lion.bossController.height = 120;
                lion.BossCollider.isTrigger = true;
                lion.BossCollider.direction = 0;
                lion.BossCollider.radius = 60;
                lion.BossCollider.height = 200;
                lion.triggers = triggers;
                lion.bossSound = go.AddComponent<AudioSource>();
                Placeholders(lion);
                go.SetActive(true);
                // On the way it stops to roar; it ends under the statue, short of the level's Finish.
                Marker("Roar", 2, "Pause", new Vector3(LevelStart.x + 1500, LevelStart.y, 0), triggers.transform);
                Marker("End", 2, "Explosion", new Vector3(LevelStart.x + 3800, LevelStart.y, 0), triggers.transform);

                // The sand that rises behind, its restart place, and the statue the fight ends with.
                Obj("SandBoss_P", null, LevelStart.x, LevelStart.y - 1500);
                GameObject sand = Obj("SandBoss", null, LevelStart.x, LevelStart.y - 1500);
                sand.AddComponent<BoxCollider>().size = new Vector3(20000, 1000, 100);
                sand.AddComponent<SandBoss>();
                Sprite("EstatuaBase", null, LevelStart.x + 3800, LevelStart.y + 300);
                break;
            }
            case "Level5_4":
            {
                GameObject go = BossObject("GoliathBoss", at);
                GoliathBoss goliath = go.AddComponent<GoliathBoss>();
                WireBoss(goliath, go.AddComponent<Rigidbody>());
                goliath.rigibody.isKinematic = true;
                goliath.speed = 500;
                goliath.bossController = go.AddComponent<CharacterController>();
                goliath.triggers = triggers;
                goliath.bossSound = go.AddComponent<AudioSource>();
                Placeholders(goliath);
                // A giant whose feet are at his shadow; his body is a trigger that catches the player.
                goliath.bossController.radius = goliath.BossCollider.radius = 60;
                goliath.bossController.height = goliath.BossCollider.height = 200;
                goliath.BossCollider.isTrigger = true;
                go.SetActive(true);

                // He stops to attack on the way, and his end stands short of the finish that the
                // running player reaches first.
                Marker("Attack", 2, "Boss", new Vector3(LevelStart.x + 1500, LevelStart.y, 0), triggers.transform);
                Marker("End", 2, "Explosion", new Vector3(LevelStart.x + 3500, LevelStart.y, 0), triggers.transform);
                break;
            }
        }
    }

    // A boss body on layer 15, inactive until its fields are set.
    static GameObject BossObject(string name, Vector3 position)
    {
        GameObject go = Inactive(name, null);
        go.transform.position = position;
        go.layer = 15;
        go.AddComponent<Renderer>();
        return go;
    }

    static void WireBoss(BossController boss, Rigidbody body)
    {
        GameObject go = boss.gameObject;
        boss.rigibody = body;
        boss.BossCollider = go.AddComponent<CapsuleCollider>();
        boss.bossSprite = go.AddComponent<tk2dSprite>();
        boss.bossAnimation = go.AddComponent<tk2dSpriteAnimator>();
        boss.bossEffects = Animator("BossEffects", go.transform);
        boss.bossEffectsSprite = boss.bossEffects.gameObject.AddComponent<tk2dSprite>();
        boss.shadow = Sprite("Shadow", go.transform, 0, -100);
        boss.explosion = Obj("Explosion", go.transform).AddComponent<ParticleSystem>();
        boss.airControl = 1;
    }

    // ---- scenes loaded by name: the help window and the gallery ----

    static void TutorialWindow()
    {
        GameObject gmObj = GameManagerObject();
        Cam("TutorialCamera", 380);
        tk2dTextMesh text = Text("Texto", null, "", 0, 200);

        GameObject go = Inactive("HelpManager", null);
        HelpManager help = go.AddComponent<HelpManager>();
        // After HelpManager, whose Start sets the help's first key before the text's Start reads it.
        text.gameObject.AddComponent<CultureForSprites>().keyString = "Tutorial1";
        help.text = text;
        help.sprite = Sprite("HelpImage", go.transform);
        // Help 0: the moves, then the map; help 1: the special moves, then the main menu.
        help.ayudas = new HelpContent[]
        {
            new HelpContent { texto = new[] { "Tutorial1", "Tutorial2", "Tutorial3", "Tutorial4", "Tutorial5" }, imagenId = new[] { 1, 2, 3, 4, 5 }, levelAfter = "Home" },
            new HelpContent { texto = new[] { "Tutorial6", "Tutorial7", "Tutorial8", "Tutorial9", "Tutorial10", "Tutorial11" }, imagenId = new[] { 6, 7, 8, 9, 10, 11 }, levelAfter = "PreHome" },
        };
        help.back = Text("BackText", Button("Back", go.transform, gmObj, "ButtonHelp", "Back", -400, -300).transform, "<");
        help.next = Text("NextText", Button("Next", go.transform, gmObj, "ButtonHelp", "Next", 400, -300).transform, ">");
        Button("Skip", go.transform, gmObj, "ButtonHelp", "Skip", 400, 300);
        go.SetActive(true);
    }

    static void Gallery()
    {
        GameObject gmObj = GameManagerObject();
        Cam("GalleryCamera", 380);
        GameObject go = Inactive("Gallery", null);
        GalleryManager gallery = go.AddComponent<GalleryManager>();
        gallery.sprite = Sprite("Picture", go.transform);
        gallery.pictures = new[] { 21, 22, 23, 24, 25, 26 };
        Button("Back", go.transform, gmObj, "ButtonGallery", "Back", -400, -300);
        Button("Next", go.transform, gmObj, "ButtonGallery", "Next", 400, -300);
        Button("Quit", go.transform, gmObj, "ButtonGallery", "Quit", 400, 300);
        go.SetActive(true);
    }

    // ---- prefabs ----

    static GameObject CarAnimations()
    {
        GameObject go = Inactive("CarAnimations", null);
        go.AddComponent<Renderer>();
        go.AddComponent<tk2dSprite>();
        go.AddComponent<tk2dSpriteAnimator>();
        CarSounds sounds = go.AddComponent<CarSounds>();
        sounds.jumpCar = Clip("jumpCar");
        sounds.fallCar = Clip("fallCar");
        sounds.runCar = Clip("runCar");
        return go;
    }

    // A pooled shot on the bullet layer 19 (Bullet parks it after a hit; BulletBoss would switch
    // the pooled shot off for good, as nothing turns it on again).
    static GameObject BulletPrefab(string name)
    {
        GameObject go = Inactive(name, null);
        go.layer = 19;
        go.AddComponent<Renderer>();
        go.AddComponent<tk2dSprite>();
        go.AddComponent<BoxCollider>().size = new Vector3(40, 40, 100);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        go.AddComponent<Bullet>();
        return go;
    }

    // ---- building blocks ----

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    // Made inactive so that its components wake (on SetActive(true)) with their fields set.
    static GameObject Inactive(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    static Camera AddCam(GameObject go, float size)
    {
        Camera cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = size;
        return cam;
    }

    static Camera Cam(string name, float size)
    {
        return AddCam(Obj(name, null, 0, 0, -10), size);
    }

    static tk2dSprite Sprite(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.AddComponent<Renderer>();
        return go.AddComponent<tk2dSprite>();
    }

    static tk2dSpriteAnimator Animator(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<Renderer>();
        return go.AddComponent<tk2dSpriteAnimator>();
    }

    static tk2dTextMesh Text(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<Renderer>();
        tk2dTextMesh mesh = go.AddComponent<tk2dTextMesh>();
        mesh.text = text;
        return mesh;
    }

    static tk2dButton Button(string name, Transform parent, GameObject target, string message, string parameter = null, float x = 0, float y = 0)
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<Renderer>();
        go.AddComponent<tk2dSprite>();
        go.AddComponent<BoxCollider>();
        tk2dButton button = go.AddComponent<tk2dButton>();
        button.targetObject = target;
        button.messageName = message;
        button.messageParameter = parameter;
        return button;
    }

    static AudioClip Clip(string name)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        return clip;
    }

    /// <summary>
    /// Gives every public inspector field of component that is an engine or add-on object and
    /// still empty a blank placeholder: a new child object with a component of the field's type
    /// (a GameObject or Transform of its own for those), or a blank asset (clip, texture, skin).
    /// Arrays get three. Fields of the game's own types are left to explicit wiring.
    /// </summary>
    public static void Placeholders(Component component)
    {
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.IsInitOnly || field.IsDefined(typeof(HideInInspector), true) || field.IsDefined(typeof(NonSerializedAttribute), true))
            {
                continue;
            }
            Type type = field.FieldType;
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array current = field.GetValue(component) as Array;
                if ((current != null && current.Length > 0) || !CanMake(element))
                {
                    continue;
                }
                Array items = Array.CreateInstance(element, 3);
                for (int i = 0; i < 3; i++)
                {
                    items.SetValue(Make(element, field.Name + i, component.transform), i);
                }
                field.SetValue(component, items);
            }
            else if (CanMake(type) && (Object)field.GetValue(component) == null)
            {
                field.SetValue(component, Make(type, field.Name, component.transform));
            }
        }
    }

    static bool CanMake(Type type)
    {
        if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.Assembly == typeof(GameManager).Assembly)
        {
            return false;
        }
        return typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type)
            || type == typeof(AudioClip) || type == typeof(Texture2D) || type == typeof(GUISkin) || type == typeof(Material);
    }

    static Object Make(Type type, string name, Transform parent)
    {
        if (type == typeof(AudioClip))
        {
            return Clip(name);
        }
        if (type == typeof(Texture2D))
        {
            return new Texture2D(4, 4);
        }
        if (type == typeof(GUISkin))
        {
            return new GUISkin();
        }
        if (type == typeof(Material))
        {
            return new Material();
        }
        GameObject go = Obj(name, parent);
        if (type == typeof(GameObject))
        {
            return go;
        }
        if (type == typeof(Transform))
        {
            return go.transform;
        }
        // The add-on's sprites and the particles draw, so code may switch their renderer.
        if (type.Name.StartsWith("tk2d") || type == typeof(ParticleSystem))
        {
            go.AddComponent<Renderer>();
        }
        return go.AddComponent(type);
    }
}

/// <summary>
/// On the player: the level's ground as the physics would have it, each frame (Scenes.GroundContact).
/// Off unless switched on; the example switches it on.
/// </summary>
public class GroundPhysics : MonoBehaviour
{
    public bool standing;
    bool contact;

    void Update()
    {
        standing = Scenes.GroundContact(gameObject);
    }

    // Also within each of his moves, as Unity delivers a move's hits (a fall's landing) inside Move.
    void OnEnable()
    {
        Host.Moved += Moved;
    }

    void Moved(CharacterController controller)
    {
        if (controller.gameObject == gameObject && !contact)
        {
            contact = true;
            standing = Scenes.GroundContact(gameObject);
            contact = false;
        }
    }

    void OnDisable()
    {
        Host.Moved -= Moved;
        standing = false;
    }
}

/// <summary>
/// On the player, beside GroundPhysics: the rest of the level's physics, as the engine plays it
/// each frame. The level's ground holds the other bodies (the bosses' controllers within their
/// moves, the rigidbodies that fall), and two colliders on active objects, on layers that collide,
/// that start to overlap meet once: Host.Trigger where one of them is a trigger, else Host.Collide.
/// Off unless switched on; the example switches it on.
/// </summary>
public class LevelPhysics : MonoBehaviour
{
    readonly HashSet<Rigidbody> landed = new HashSet<Rigidbody>();
    HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();
    bool contact;

    void OnEnable()
    {
        Host.Moved += Moved;
    }

    void OnDisable()
    {
        Host.Moved -= Moved;
        landed.Clear();
        touching.Clear();
    }

    void Moved(CharacterController controller)
    {
        GameObject ground = GameObject.Find("Ground");
        if (controller.gameObject != gameObject && !contact && ground != null && !Physics.GetIgnoreLayerCollision(controller.gameObject.layer, ground.layer))
        {
            contact = true;
            Scenes.GroundContact(controller.gameObject);
            contact = false;
        }
    }

    // A falling rigidbody stops on the ground's top and meets it as it lands.
    void Update()
    {
        GameObject ground = GameObject.Find("Ground");
        if (ground == null)
        {
            return;
        }
        Bounds top = ground.collider.bounds;
        foreach (Rigidbody body in FindObjectsOfType<Rigidbody>())
        {
            Collider c = body.collider;
            if (body.isKinematic || c == null || !c.enabled || Physics.GetIgnoreLayerCollision(body.gameObject.layer, ground.layer))
            {
                landed.Remove(body);
                continue;
            }
            Bounds b = c.bounds;
            if (b.max.x < top.min.x || b.min.x > top.max.x || b.min.y > top.max.y + 0.5f || b.max.y < top.max.y || body.velocity.y > 0)
            {
                landed.Remove(body);
                continue;
            }
            body.transform.position += Vector3.up * (top.max.y - b.min.y);
            body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
            if (landed.Add(body))
            {
                Host.Collide(body.gameObject, ground);
            }
        }
    }

    // After the frame's moves: the pairs of objects whose colliders began to overlap. At least one
    // of them is a body (a rigidbody, on it or above it, or a controller); the ground is played above.
    void LateUpdate()
    {
        List<Collider> colliders = new List<Collider>();
        foreach (Collider c in FindObjectsOfType<Collider>())
        {
            if (c.enabled && c.gameObject.name != "Ground")
            {
                colliders.Add(c);
            }
        }
        HashSet<(GameObject, GameObject)> now = new HashSet<(GameObject, GameObject)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i], b = colliders[j];
                if (a.gameObject == b.gameObject || (!Body(a) && !Body(b)) || Physics.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || !a.bounds.Intersects(b.bounds))
                {
                    continue;
                }
                if (!now.Add((a.gameObject, b.gameObject)) || !now.Add((b.gameObject, a.gameObject)))
                {
                    continue;
                }
                // Checked again: what an earlier pair delivered may have switched them off.
                if (!touching.Contains((a.gameObject, b.gameObject)) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy && a.enabled && b.enabled)
                {
                    if (a.isTrigger || b.isTrigger)
                    {
                        Host.Trigger(a.gameObject, b.gameObject);
                    }
                    else
                    {
                        Host.Collide(a.gameObject, b.gameObject);
                    }
                }
            }
        }
        touching = now;
    }

    static bool Body(Collider c)
    {
        if (c is CharacterController)
        {
            return true;
        }
        for (Transform t = c.transform; t != null; t = t.parent)
        {
            if (t.GetComponent<Rigidbody>() != null)
            {
                return true;
            }
        }
        return false;
    }
}
