/*
 * Builds the whole scene for one run and then starts it. Load resets the engine with the prefs
 * path, then creates the camera, the managers, Tom, the land and each UI panel on the canvas. It
 * then builds the pooled prefabs and the shops, and last the GameManager, which takes Tom, the
 * land and the garbage collector as children. The button lambdas look up GameManager.instance only
 * when clicked, so they can be wired before the GameManager exists. StartScene runs only after
 * every object is in place.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part that a scene file would play: builds every object the scripts find by name,
/// sets the fields the inspector would set, wires the buttons, then starts the scene.
/// </summary>
internal static class Scene
{
    public static void Load(string prefsPath)
    {
        // The engine is reset with the prefs path before any object is created, so every object
        // below belongs to this load.
        Engine.Reset(prefsPath);

        GameObject cameraObj = Build.Obj("Main Camera", null);
        cameraObj.tag = "MainCamera";
        Camera camera = cameraObj.AddComponent<Camera>();
        camera.orthographic = true;
        // An orthographic size is half the view height, so 1280 matches the star field's 1280
        // half-extent.
        camera.orthographicSize = 1280f;
        // At z = -10 the camera sits in front of the sprites at z = 0 and the stars at z = 10.
        cameraObj.transform.position = new Vector3(0, 0, -10f);

        Build.Obj("ScaleFactor", null, typeof(ScaleFactor));
        Build.Obj("ReleaseManager", null, typeof(ReleaseManager));
        SoundManager sound = Build.Obj("SoundManager", null).AddComponent<SoundManager>();
        // Filled by reflection rather than field by field, so every AudioClip field gets a clip.
        SetClips(sound);

        // Tom's exploding and burning pieces.
        GameObject parts = Build.Obj("TomBodyParts", null);
        GameObject explosion = Build.Obj("ExplosionParts", parts.transform);
        GameObject burn = Build.Obj("BurnParts", parts.transform);
        // Four pieces in each set, numbered 1 to 4. Only the burning pieces also get BurnPart.
        for (int i = 1; i <= 4; i++)
        {
            Build.Renderer("ExplosionPart_" + i, explosion.transform, 40, 40).gameObject.AddComponent<Rigidbody2D>();
            GameObject burnPart = Build.Renderer("BurnPart_" + i, burn.transform, 40, 40).gameObject;
            burnPart.AddComponent<Rigidbody2D>();
            burnPart.AddComponent<BurnPart>();
        }
        // The controller is added after all eight pieces exist under it.
        parts.AddComponent<TomPartsController>();

        GameObject magnet = Build.Obj("PussyMagnet", null);
        magnet.tag = "Magnet";
        // A trigger with a 400 radius on the object tagged Magnet.
        CircleCollider2D pull = magnet.AddComponent<CircleCollider2D>();
        pull.isTrigger = true;
        pull.radius = 400f;
        magnet.AddComponent<TEMPMAGENTPOS>();

        BuildParticleManager();

        GameObject background = Build.Obj("Background", null);
        // The mesh has four vertices, all at the origin, for GradientMaker to find.
        background.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[4] };
        background.AddComponent<GradientMaker>();

        GameObject canvas = Build.Obj("Canvas", null);
        // Tom, the land and the garbage collector start as roots and are moved under the
        // GameManager at the end of Load. TouchRegion gets its reference to Tom now.
        GameObject tom = BuildTom();
        Build.Obj("TouchRegion", canvas.transform).AddComponent<TouchRegion>().player = tom;
        GameObject land = BuildLand();
        GameObject garbage = Build.Obj("SpaceGarbageCollector", null);

        BuildGold(canvas.transform);
        BuildGameUI(canvas.transform);
        BuildMenu(canvas.transform);
        BuildPause(canvas.transform);
        BuildContinue(canvas.transform);
        BuildTutorial(canvas.transform);
        Build.Label("Please wait...", Build.Obj("PleaseWaitHolder", canvas.transform, typeof(PleaseWait)).transform, "Please wait...");
        BuildBanner("NewLevel_Holder", canvas.transform);
        BuildBanner("NewHighScore_Holder", canvas.transform);

        GameObject ads = Build.Obj("AdsManager", null);
        ads.tag = "AdsManager";
        ads.AddComponent<POA.POACockpit.AdsManager>();
        Build.Obj("ExitScript", null, typeof(ExitScript));
        FacebookManager facebook = Build.Obj("FacebookManager", null).AddComponent<FacebookManager>();
        facebook.shareUrl = "https://game.invalid/share";
        facebook.pictureUrl = "https://game.invalid/icon.png";
        facebook.appName = "the game";
        Build.Obj("GameServiceManager", null, typeof(GameServiceManager));
        Build.Obj("NotificationManager", null, typeof(NotificationManagerController));

        Prefabs.Build();
        // Shops is built before the GameManager because its RestoreButton is read when the
        // GameManager is made.
        Shops.Build(canvas.transform);

        // Made last, so its Awake runs after every object it looks up is awake.
        GameObject gameManager = Build.Obj("GameManager", null);
        // Parenting without keeping world positions keeps the local positions. With the
        // GameManager at the origin, Tom stays at y = -550 and the land at y = -730.
        tom.transform.SetParent(gameManager.transform, false);
        land.transform.SetParent(gameManager.transform, false);
        garbage.transform.SetParent(gameManager.transform, false);
        gameManager.AddComponent<GameManager>().restoreIAP = Shops.RestoreButton;

        Engine.StartScene();
    }

    static GameObject BuildTom()
    {
        GameObject tomObj = Build.Obj("TomController", null);
        tomObj.tag = "Player";
        // The land's 200-high sprite at y = -730 has its top at -630. Tom's 100-high sprite at
        // -550 has its bottom at -600, so Tom starts 30 above the land.
        tomObj.transform.localPosition = new Vector3(0, -550f, 0);
        SpriteRenderer tomRenderer = tomObj.AddComponent<SpriteRenderer>();
        // The skins' art (src/Resources/Skins) is of the same size, so a reskin keeps Tom's collider.
        Sprite tomSprite = Build.Art("Tom", 100, 100);
        tomRenderer.sprite = tomSprite;
        tomObj.AddComponent<Animator>().runtimeAnimatorController = Build.Controller("Tom", "TheRealTomAnimation_Full");
        tomObj.AddComponent<ReSkinAnimation>();
        tomObj.AddComponent<Rigidbody2D>();
        tomObj.AddComponent<BoxCollider2D>();
        tomObj.AddComponent<ObjectParameters>().itsTom = true;
        // Four holders, each with four particle systems named holder then system, for example
        // Left_FlameHolder_Thruster. Flame is added after its systems exist.
        foreach (string side in new[] { "Left_FlameHolder", "Right_FlameHolder", "Left_FlameHolder_NYAN", "Right_FlameHolder_NYAN" })
        {
            GameObject flame = Build.Obj(side, tomObj.transform);
            foreach (string system in new[] { "Thruster", "Dust", "Sparks", "LowFuel" })
            {
                Build.Particles(side + "_" + system, flame.transform);
            }
            flame.AddComponent<Flame>();
        }
        // Obj adds the ParticleSystem before TomPowerUpParticleSystem.
        GameObject powerup = Build.Obj("Tom_PowerUpSystem", tomObj.transform, typeof(ParticleSystem), typeof(TomPowerUpParticleSystem));
        SpriteRenderer hands = Build.Renderer("Hands_Animation", tomObj.transform, 100, 100);
        // The default art Renderer made is replaced, and tomHandsInitSprite below stores this
        // replacement.
        hands.sprite = Build.Art("TomHands", 100, 100);
        hands.gameObject.AddComponent<Animator>().runtimeAnimatorController = Build.Controller("Hands", "TheRealTomAnimationHands_Full");
        hands.gameObject.AddComponent<ReSkinAnimation>();
        SpriteRenderer electrify = Build.Renderer("Tom_Electrify_Animation", tomObj.transform, 100, 100);
        electrify.gameObject.AddComponent<Animator>().runtimeAnimatorController = Build.Controller("Electrify", "Tom_Electrify_Animation");
        MajorTomController tom = tomObj.AddComponent<MajorTomController>();
        tom.tomInitSprite = tomSprite;
        tom.tomHandsInitSprite = hands.sprite;
        tom.lowThursterClip = Build.Clip("lowThruster", 2f);
        tom.originalTomScale = Vector3.one;
        return tomObj;
    }

    static GameObject BuildLand()
    {
        // At 1440 wide the land spans the full view width, like the gates.
        GameObject land = Build.Renderer("Land", null, 1440, 200).gameObject;
        land.transform.localPosition = new Vector3(0, -730f, 0);
        land.AddComponent<BoxCollider2D>();
        land.AddComponent<ObjectParameters>();
        Build.Renderer("Mikous", land.transform, 80, 80);
        land.AddComponent<Land>();
        return land;
    }

    static void BuildParticleManager()
    {
        GameObject manager = Build.Obj("ParticleSystemManager", null);
        // Each colour gets the same children: four small-asteroid systems and one explosion
        // system, under a Rigidbody2D holder.
        foreach (string colour in new[] { "BrownAstroidCollision_ParticleSystem", "GreyAstroidCollision_ParticleSystem" })
        {
            GameObject system = Build.Obj(colour, manager.transform, typeof(Rigidbody2D));
            for (int i = 1; i <= 4; i++)
            {
                Build.Particles("SmallAstroid_" + i + "_ParticleSystem", system.transform);
            }
            Build.Particles("Explosion_ParticleSystem", system.transform);
        }
        Build.Particles("BurnDust_ParticleSystem", manager.transform);
        // The confetti system sits one level down, under its own HighScore_ParticleSystem holder.
        Build.Particles("Confetti_ParticleSystem", Build.Obj("HighScore_ParticleSystem", manager.transform).transform);
        Build.Particles("Death_ParticleSystem", manager.transform);
        Build.Particles("Spaceship_ParticleSystem", manager.transform);
        // The manager is added after every system exists under it.
        manager.AddComponent<ParticleSystemManager>();
    }

    static void BuildGold(Transform canvas)
    {
        Transform gold = Build.Obj("GoldUIHolder", canvas).transform;
        Build.Label("Gold_Counter", gold);
        Build.Img("Gold_Image", gold);
        Build.Label("Hearts_Counter", gold);
        Build.Img("Hearts_Image", gold);
        // Gold is added after its two counters and two images exist.
        gold.gameObject.AddComponent<Gold>();
    }

    static void BuildGameUI(Transform canvas)
    {
        Transform ui = Build.Obj("GameUIHolder", canvas).transform;
        Build.Label("Game_ScoreOutput", ui, "0");
        Build.Label("Game_Unit", ui, "m");
        GameObject fuel = Build.Img("Game_FuelManager", ui, 400, 40).gameObject;
        fuel.AddComponent<AudioSource>().clip = Build.Clip("lowFuel", 1f);
        Build.Img("Fuel_Icon", fuel.transform, 40, 40);
        // Img only sets the sprite, so the bar's rect size is set here explicitly to 380 x 30,
        // inside the 400 x 40 fuel frame.
        Image block = Build.Img("Power_Block", fuel.transform, 380, 30);
        block.rectTransform.sizeDelta = new Vector2(380, 30);
        // FuelManager is added after its icon, bar and audio source exist.
        fuel.AddComponent<FuelManager>();
        ui.gameObject.AddComponent<GameUI>();
    }

    static void BuildMenu(Transform canvas)
    {
        Transform menu = Build.Obj("MenuHolder", canvas).transform;
        // A lambda reads GameManager.instance only when the button is clicked. That is after Load
        // has made the GameManager, which does not exist yet at this point.
        Build.Btn("Menu_StoreButton", menu, () => GameManager.instance.SetStore());
        Build.Btn("Menu_ShareGamesButton", menu, () => MajorProductUtils.ShowInviteView("Fly with me!"));
        // With a null action Btn adds no listener, so this button does nothing when pressed.
        Build.Btn("Menu_LeaderboardButton", menu, null);
        Button skins = Build.Btn("Menu_SkinsButton", menu, () => GameManager.instance.SetSkins());
        Build.Renderer("Menu_SkinsAnimation", skins.transform);
        Button settings = Build.Btn("Menu_SettingsButton", menu, () => GameManager.instance.SetSettings());
        Build.Img("Menu_SettingsButtonImage", settings.transform);
        Build.Label("Menu_TapToStart", menu, "Tap to start");
        // Both start buttons run the same action.
        Build.Btn("Menu_TapToStart_Button1", menu, () => GameManager.instance.StartGame());
        Build.Btn("Menu_TapToStart_Button2", menu, () => GameManager.instance.StartGame());
        // The high score is read at click time, so the shared text shows the current value.
        Build.Btn("Menu_ShareButton", menu, () => Object.FindObjectOfType<FacebookManager>().Share("New record: " + SavedParameters.GetParameter("Highscore") + " m"));
        Build.Renderer("Menu_Logo", menu, 500, 200);
        Build.Img("Menu_SpaceAdventure", menu, 400, 100);
        Build.Label("Menu_BestScore", menu);
        Build.Label("Menu_CurrentScore", menu);
        Build.Obj("Menu_MoreGamesFeaturing", menu, typeof(MoreGamesFeaturing));
        menu.gameObject.AddComponent<Menu>();
    }

    static void BuildPause(Transform canvas)
    {
        Transform pauseObj = Build.Obj("PauseHolder", canvas).transform;
        Build.Img("Pause_Background", pauseObj, 720, 1280);
        SpriteRenderer countdown = Build.Renderer("Pause_Countdown", pauseObj);
        Pause pause = pauseObj.gameObject.AddComponent<Pause>();
        // The chained assignment puts the same "3" art in the countdown renderer and in
        // threeSprite. It replaces the art Renderer gave the countdown.
        pause.threeSprite = countdown.sprite = Build.Art("3");
        pause.twoSprite = Build.Art("2");
        pause.oneSprite = Build.Art("1");
        pause.tapToContinue_area = Build.Btn("Pause_TapToContinue", pauseObj, () => GameManager.instance.PopSettingsWindow());
        pause.tapToContinue_text = Build.Label("Pause_TapToContinueText", pauseObj, "Tap to continue");
    }

    static void BuildContinue(Transform canvas)
    {
        Transform cont = Build.Obj("ContinueHolder", canvas).transform;
        Build.Img("Continue_Background", cont, 720, 1280);
        Build.Label("Continue_ContinueText", cont, "Continue?");
        Build.Label("Continue_TimerText", cont, "4");
        Continue continueUI = cont.gameObject.AddComponent<Continue>();
        // The method group binds to this Continue instance, so the Continue script has to be added
        // before the button is built.
        Button video = Build.Btn("Continue_VideoButton", cont, continueUI.WatchPressed);
        // On the panel, not the button: the script hides the button when a video starts, and a
        // disabled script would miss the video's end.
        RewardedVideoScript videoScript = cont.gameObject.AddComponent<RewardedVideoScript>();
        videoScript.videoButton = video.gameObject;
        // Registered after WatchPressed, so one click reaches both the Continue panel and the
        // video script.
        video.onClick.AddListener(videoScript.ButtonClicked);
        Button hearts = Build.Btn("Continue_HeartButton", cont, () => GameManager.instance.DoContinue());
        // The counter starts at "1".
        Build.Label("Continue_HeartButtonCounter", hearts.transform, "1");
        Build.Label("Continue_TapToSkip", cont, "Tap outside to skip");
    }

    static void BuildTutorial(Transform canvas)
    {
        Transform tutorial = Build.Obj("TutorialHolder", canvas).transform;
        Build.Img("Tutorial_Background", tutorial, 720, 1280);
        Build.Label("Tutorial_ControlArea", tutorial, "Drag here to fly");
        GameObject hand = Build.Img("Hand", tutorial).gameObject;
        DG.Tweening.DOTweenPath path = hand.AddComponent<DG.Tweening.DOTweenPath>();
        // The hand moves left to -200, right to 200, then back to centre.
        path.wps = new System.Collections.Generic.List<Vector3> { new Vector3(-200, 0, 0), new Vector3(200, 0, 0), Vector3.zero };
        path.duration = 2f;
        // In DOTween, -1 loops means the path repeats without end.
        path.loops = -1;
        Build.Particles("ParticleSystem", hand.transform);
        tutorial.gameObject.AddComponent<HandTutorial>();
    }

    static void BuildBanner(string name, Transform canvas)
    {
        GameObject banner = Build.Obj(name, canvas);
        // Both banners play the same NewLevel state.
        banner.AddComponent<Animator>().runtimeAnimatorController = Build.Controller(name, "NewLevel");
        Build.Label(name + "_Text", banner.transform);
    }

    /// <summary>Every clip the sound manager plays, as a blank clip of a plausible length.</summary>
    static void SetClips(SoundManager sound)
    {
        // GetFields() returns the public fields, so each public AudioClip field on SoundManager
        // gets a clip, whatever its name.
        foreach (System.Reflection.FieldInfo field in typeof(SoundManager).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
            {
                // A field whose name ends in Music gets a 60 s clip; any other gets a 1 s clip.
                field.SetValue(sound, Build.Clip(field.Name, field.Name.EndsWith("Music") ? 60f : 1f));
            }
        }
    }
}
