/*
 * Runs the game's top-level flow as a single scene-wide instance. At startup it finds the scene's
 * UI panels and world objects, hides the overlays, reads saved settings and the high score, and
 * starts the level, release and fuel managers. While a run is in the Game state, Update turns
 * elapsed time into a score and checks it against the stored high score. The Limbo, GameEnded and
 * Continue states bank the score so that a resumed run carries on from it. A lost run goes through
 * PopContinue, which grants a continue, offers one on the Continue screen or ends in GameOver.
 * ResetGame rebuilds the world before each start or continue, and play time builds up every frame
 * and is saved on suspend and quit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using POA.Interface;

/// <summary>
/// Other code reaches the running instance through GameManager.instance, as the purchase dialog
/// callback in DoContinue does.
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
    /// <summary>
    /// Drives Update and SetScore: scoring happens only in Game, and the score is banked in Limbo,
    /// GameEnded and Continue. This class sets it to Gameover at startup and after GameOver, to
    /// Starting in StartGame, to Land when the start camera tween ends, and to Continue in
    /// PopContinue; nothing here sets Game.
    /// </summary>
    public GameStates currGameState;
    public float scaleFactor;
    public float timerForSave;
    public float startTimerForSave;

    //Gameplay Stuff
    public float lastSpeed;
    /// <summary>
    /// SetNewLevel sets this, and lastSpeed, to the negated levelSpeed of the current level, but
    /// only when the player controller is not in slow motion.
    /// </summary>
    public float gameSpeed;
    /// <summary>
    /// Points per second of play. SetScore raises it by 0.004 each scored frame while it is at most
    /// 12, so the last step can take it just past 12.
    /// </summary>
    public float scoreSpeed;
    /// <summary>
    /// Time at which the current scoring segment began. A value of 0 means no segment has started,
    /// so the next Game frame stores Time.time instead of scoring.
    /// </summary>
    float startTime;
    float timeForScore;
    /// <summary>
    /// Kept as a float; the game UI shows only its whole part, and GameOver saves that shown text
    /// rather than this value.
    /// </summary>
    public float score;
    public bool isInEditor;
    public bool inverseControls;
    /// <summary>
    /// Set once per run, when the shown score first passes latestHighScore, so the high-score check
    /// does not fire again; GameOver clears it.
    /// </summary>
    public bool isHighScore;
    public GameObject additionalScorePrefab;
    public GameObject spaceGarbageCollector;
    public GameObject newLevelHolder;
    public GameObject newHighScoreHolder;
    public UnityEngine.UI.Text newLevelHolderText;
    public UnityEngine.UI.Text newHighScoreHolderText;

    public MajorTomController tomController;
    public GameObject land;

    public GameUI GameUIHolder;
    public Menu MenuUIHolder;
    public Pause PauseUIHolder;
    public Continue ContinueUIHolder;
    public Store StoreUIHolder;
    public Skins SkinsUIHolder;
    public Settings SettingsUIHolder;
    public Gold GoldUIHolder;
    public PleaseWait PleaseWaitHolder;
    public TouchRegion touchRegion;
    public GradientMaker background;
    public V2Popup popup;

    public float screenTop;
    public float screenBottom;

    public Vector3 screenSize;

    //For the new level counter.
    public int theRealMotherFuckerLevelCounter;
    /// <summary>
    /// With the counter above, holds CubeManager's player level and colour level as they were when
    /// SetNewLevel began, before the colour level advances.
    /// </summary>
    public int theRealMotherFuckerColorLevel;

    //For the continues
    public bool isInBonusLevel;

    /// <summary>
    /// Becomes true when a regular level change lands on player level 2. Until then PopContinue
    /// ends the run instead of offering a continue.
    /// </summary>
    public bool passedFirstLevel;
    public bool continued;
    /// <summary>
    /// Counts the continue offers made in a run. PopContinue raises it and ends the run on the
    /// third offer, and DoContinue charges hearts by its value. GameOver resets it to 0.
    /// </summary>
    public int continueSessionNum;
    public float flyingForceFactor;
    /// <summary>
    /// Set while the not-enough-hearts dialog is open; the Cancel branch of its callback clears it.
    /// </summary>
    public bool inBuyProcess;
    /// <summary>
    /// Cached copy of the saved Highscore, loaded at startup and refreshed after GameOver. SetScore
    /// compares against it every frame instead of reading storage.
    /// </summary>
    public int latestHighScore;

    //Stats
    public float currentTotalTime;
    //For the animation of the land when it passes
    public bool landAnimated;
    /// <summary>
    /// Holds the TomController and Land objects found by name. ResetGame stops their tweens and
    /// calls Reload on their ObjectParameters.
    /// </summary>
    List<GameObject> initObjList;

    public HandTutorial handTutorial;

    bool otherScoreSide;

    /// <summary>
    /// Whether the last scored frame was in slow motion. A change in either direction starts a new
    /// scoring segment in SetScore.
    /// </summary>
    bool inSlowmo;
    /// <summary>
    /// Score banked before the current segment began. SetScore adds the segment's points to it.
    /// </summary>
    float lastScore;
    /// <summary>
    /// Set when the suit-19 free continue is spent, so it is granted at most once per run. GameOver
    /// clears it.
    /// </summary>
    bool usedNyan;

    //In App Stuff
    public RestoreIAPButtonScript restoreIAP;

    /// <summary>
    /// Because setup runs in Awake, the references below are filled before any object's Start
    /// method runs.
    /// </summary>
    void Awake()
    {
        InitGameManager();
    }

    void InitGameManager()
    {
        // A FirstRun value of 0 marks fresh saved data, so FirstGameRun is called before any saved
        // value below is read.
        if (SavedParameters.GetParameter("FirstRun") == 0)
        {
            SavedParameters.FirstGameRun();
        }

        Application.targetFrameRate = 60; // Cap framerate at 60 FPS.
        Screen.sleepTimeout = SleepTimeout.NeverSleep; // Never turn screen off due to idle.

        isHighScore = false;
        isInBonusLevel = false;
        passedFirstLevel = false;
        continued = false;
        flyingForceFactor = 1;

        // Converts the top-right pixel corner to world space. screenTop takes its y and
        // screenBottom takes the negated y, so the two are symmetric about y = 0. It is measured
        // with the scene camera, before InitCamera moves and resizes it.
        screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        screenBottom = -screenSize.y;
        screenTop = screenSize.y;

        //To check if the game is running from the unity editor
        isInEditor = false;

        //Finding gameobjects - Needed for recycling
        initObjList = new List<GameObject>();
        // These entries come from a scene-wide name search, while tomController and land below are
        // looked up among this object's direct children.
        initObjList.Add(GameObject.Find("TomController"));
        initObjList.Add(GameObject.Find("Land"));

        newLevelHolder = GameObject.Find("NewLevel_Holder");
        newLevelHolderText = newLevelHolder.GetComponentInChildren<UnityEngine.UI.Text>();
        // Each overlay is found while it is still active, because GameObject.Find skips inactive
        // objects, and only then is it hidden.
        DisableNewZoneAnimation();

        newHighScoreHolder = GameObject.Find("NewHighScore_Holder");
        newHighScoreHolderText = newHighScoreHolder.GetComponentInChildren<UnityEngine.UI.Text>();
        DisableNewHighscore();

        tomController = transform.FindChild("TomController").GetComponent<MajorTomController>();
        land = transform.FindChild("Land").gameObject;
        land.GetComponent<Land>().DisableMikous();
        spaceGarbageCollector = transform.FindChild("SpaceGarbageCollector").gameObject;

        // Each panel is fetched by name and then put into its hidden state, so only the menu or
        // the popup chosen below is visible at launch.
        GoldUIHolder = GameObject.Find("GoldUIHolder").GetComponent<Gold>();
        SettingsUIHolder = GameObject.Find("SettingsHolder").GetComponent<Settings>();
        SettingsUIHolder.DisableSettings();
        GameUIHolder = GameObject.Find("GameUIHolder").GetComponent<GameUI>();
        GameUIHolder.DisableGameUI();
        popup = GameObject.Find("PopupCanvas").GetComponent<V2Popup>();
        popup.DisablePopup();
        MenuUIHolder = GameObject.Find("MenuHolder").GetComponent<Menu>();
        PauseUIHolder = GameObject.Find("PauseHolder").GetComponent<Pause>();
        PauseUIHolder.DisablePause();
        ContinueUIHolder = GameObject.Find("ContinueHolder").GetComponent<Continue>();
        ContinueUIHolder.DisableContinue();
        StoreUIHolder = GameObject.Find("StoreHolder").GetComponent<Store>();
        StoreUIHolder.DisableStore();
        SkinsUIHolder = GameObject.Find("SkinsUIHolder").GetComponent<Skins>();
        SkinsUIHolder.DisableSkinsStore();
        PleaseWaitHolder = GameObject.Find("PleaseWaitHolder").GetComponent<PleaseWait>();
        PleaseWaitHolder.SetPleaseWait(false);
        touchRegion = GameObject.Find("TouchRegion").GetComponent<TouchRegion>();
        touchRegion.InitTouchRegion();
        handTutorial = GameObject.Find("TutorialHolder").GetComponent<HandTutorial>();

        background = GameObject.Find("Background").GetComponent<GradientMaker>();

        InitCamera();

        // Users flagged OldUser but not V2_Activated get the popup, with the gold counter and menu
        // shut. Everyone else gets the menu and the gold counter.
        if (SavedParameters.GetBool("OldUser") == true && SavedParameters.GetBool("V2_Activated") == false)
        {
            popup.ShowPopup();
            GoldUIHolder.ShutGold();
            MenuUIHolder.ShutMenu();
        }
        else
        {
            MenuUIHolder.ActivateMenu(true);
            GoldUIHolder.ActivateGold();
        }
            
        // The calls are nested: AddReleaseManager is called only from inside AddLevelManager's
        // callback, and CubeManager.InitCubeManager only from inside AddReleaseManager's callback,
        // so cube setup waits on both.
        ReleaseManager.instance.AddLevelManager(delegate
        {
            ReleaseManager.instance.AddReleaseManager(delegate
            {
                CubeManager.instance.InitCubeManager();
            });
        });
        FuelManager.instance.InitFuelManager();
        // Starts in Gameover, the state in which the menu is shown, so Update does not score.
        currGameState = GameStates.Gameover;
        SoundManager.Instance.PlayBG(SoundManager.Instance.lobbyMusic, 0.8f);

        // A stored value of 0 passes true to the setter and any other value passes false. The SFX
        // and Control checks below use the same split between 0 and non-zero.
        if (SavedParameters.GetParameter("Music") == 0)
        {
            SoundManager.Instance.SetMusicForInit(true);
        }
        else
        {
            SoundManager.Instance.SetMusicForInit(false);
        }

        if (SavedParameters.GetParameter("SFX") == 0)
        {
            SoundManager.Instance.SetSFXForInit(true);
        }
        else
        {
            SoundManager.Instance.SetSFXForInit(false);
        }

        if (SavedParameters.GetParameter("Control") == 0)
        {
            inverseControls = false;
        }
        else
        {
            inverseControls = true;
        }

        latestHighScore = SavedParameters.GetParameter("Highscore");
        currentTotalTime = SavedParameters.GetFloat("TotalTimeSpent");
        
        // restoreIAP is never assigned in this class, so it has to be set on the component before
        // Awake runs.
        restoreIAP.ButtonClicked();

        // Each dismissed interstitial runs DoPause, which shows the tap-to-continue overlay only
        // in the middle of a run.
        POA.POACockpit.AdsManagerEventHandler.InterstitialDismissedEvent += InterstitialDismissedCallback;
    }

    /// <summary>
    /// In Game, the first frame only records startTime and later frames score. In the three
    /// paused-run states the score is banked into lastScore and startTime is cleared, so on the
    /// return to Game the next segment adds to the banked score and the paused time does not count.
    /// </summary>
    void Update()
    {
        if (currGameState == GameStates.Game)
        {
            if (startTime != 0)
            {
                SetScore();
            }
            else
            {
                startTime = Time.time;
            }
        }

        if (currGameState == GameStates.Limbo
            || currGameState == GameStates.GameEnded
            || currGameState == GameStates.Continue)
        {
            lastScore = score;
            startTime = 0;
            // lastSpeed eases toward zero while no run is active. For example, -0.5 becomes -0.35,
            // then -0.2, then -0.05, and stops there because -0.05 is above -0.1.
            if (lastSpeed <= -0.1f)
            {
                lastSpeed += 0.15f;
            }
        }
        // Runs every frame in every state, menus included. Time.deltaTime follows timeScale, so
        // nothing accrues while the heart dialog sets timeScale to 0.
        SetTotalTimeSpent();
    }

    #region Score & Store

    /// <summary>
    /// Adds a heart to your current account.
    /// </summary>
    public void AddHeart(int amount)
    {
        // Reads, adds and saves at once, so the new count survives the app ending before the next
        // save. A negative amount lowers the count.
        int currentHearts = SavedParameters.GetParameter("Hearts");

        int newTotalHearts = currentHearts + amount;
        SavedParameters.SetParamater("Hearts", newTotalHearts);
        SavedParameters.SaveParameters();

        GoldUIHolder.SetHeartsText();
    }

    /// <summary>
    /// Removes a heart from your current account.
    /// </summary>
    /// <param name="amount">Amount.</param>
    public void RemoverHeart(int amount)
    {
        // No lower limit is applied here; callers check the balance first, as DoContinue does.
        int currentHearts = SavedParameters.GetParameter("Hearts");

        int newTotalHearts = currentHearts - amount;
        SavedParameters.SetParamater("Hearts", newTotalHearts);
        SavedParameters.SaveParameters();

        GoldUIHolder.SetHeartsText();
    }

    /// <summary>
    /// Update calls this only in Game, but the early return also covers calls made in the listed
    /// states.
    /// </summary>
    void SetScore()
    {
        if (currGameState == GameStates.GameEnded ||
            currGameState == GameStates.Limbo ||
            currGameState == GameStates.Continue ||
            currGameState == GameStates.WaitingForStart)
        {
            return;
        }
        float scoreCounter = 0;

        // The rate climbs 0.004 per frame. At 60 FPS, a rate starting at 6 reaches the cap after
        // 1500 frames, about 25 seconds.
        if (scoreSpeed <= 12)
        {
            scoreSpeed += 0.004f;
        }

        // Slow motion halves the rate. On entering or leaving it, the score so far is banked and
        // startTime restarts, so each rate applies only to its own time. Example with the rate
        // held at 10: 10 s of normal play banks 100, and 4 s of slow motion then adds 4 × 5 = 20,
        // for a score of 120.
        if (tomController.currPowerup == MajorTomController.PowerupType.Slowmo)
        {
            if (!inSlowmo)
            {
                inSlowmo = true;
                startTime = Time.time;
                lastScore = score;
            }
            scoreCounter = scoreSpeed * 0.5f;
        }
        else
        {
            if (inSlowmo)
            {
                inSlowmo = false;
                startTime = Time.time;
                lastScore = score;
            }
            scoreCounter = scoreSpeed;
        }

        timeForScore = Time.time;
        // Recomputed from the segment start every frame instead of being accumulated. Because
        // scoreSpeed keeps rising, the whole segment is valued at the current rate.
        score = lastScore + ((timeForScore - startTime) * scoreCounter);
        // Cutting at '.' truncates toward zero, so 115.9 shows as "115"; the fixed-point format
        // keeps a tiny score such as 6E-05 from reading as "6". The invariant culture
        // keeps '.' as the separator on every device locale, so the split and the int.Parse below
        // always see the same format.
        string scoreCast = score.ToString("F6", CultureInfo.InvariantCulture).Split('.')[0];
        GameUIHolder.SetGameScore(scoreCast);

        // Fires once per run. If FirstSession is 0, the first pass only sets that flag, so the
        // very first session shows no celebration; later passes call SetNewHighScore. isHighScore
        // is set in both branches, so the check does not repeat.
        if (int.Parse(scoreCast) > latestHighScore && !isHighScore)
        {
            if (SavedParameters.GetParameter("FirstSession") == 0)
            {
                isHighScore = true;
                SavedParameters.SetParamater("FirstSession", 1);
                SavedParameters.SaveParameters();
            }
            else
            {
                isHighScore = true;
                SetNewHighScore();
            }
        }
    }

    /// <summary>
    /// Sets the high score.
    /// </summary>
    /// <param name="newScore">Your new score.</param>
    void SetHighScore(int newScore)
    {
        // Compares against storage rather than latestHighScore, so a lower score never overwrites
        // a higher saved one.
        int currentScore = SavedParameters.GetParameter("Highscore");

        if (newScore > currentScore)
        {
            SavedParameters.SetParamater("Highscore", newScore);
            SavedParameters.SaveParameters();
        }
    }
      
    #endregion

    #region Screen Inputs

    /// <summary>
    /// Checks the outcomes in order: the suit-19 free continue once per run, then game over before
    /// the first level is passed, then paid offers. The first offer makes continueSessionNum 1 and
    /// the second makes it 2; the third call reaches 3 and ends the run. The free continue leaves
    /// the counter unchanged.
    /// </summary>
    public void PopContinue()
    {
        if (SavedParameters.GetParameter("CurrentSuit") == 19 && !usedNyan)
        {
            usedNyan = true;
            DoTheContinueThing();
        }
        else if (!passedFirstLevel)
        {
            GameOver();
        }
        else
        {
            continueSessionNum++;
            if (continueSessionNum == 3)
            {
                GameOver();
            }
            else
            {
                currGameState = GameStates.Continue;
                ContinueUIHolder.ActivateContinue();
            }
        }
    }

    /// <summary>
    /// The store's own isStore flag decides between returning to the menu and opening the store
    /// over it. SetSkins and SetSettings below toggle their panels the same way.
    /// </summary>
    public void SetStore()
    {
        if (StoreUIHolder.isStore)
        { //Activates the previous menu button - If it is on the store, we set it to the menu view
            MenuUIHolder.SetCurrentMenuVisibility(true);
            StoreUIHolder.DisableStore();
        }
        else
        {
            MenuUIHolder.SetCurrentMenuVisibility(false);
            StoreUIHolder.ActivateStore();
        }
    }

    public void SetSkins()
    {
        if (SkinsUIHolder.isSkins)
        { //Activates the previous menu button - If it is on the skins store, we set it to the menu view
            MenuUIHolder.SetCurrentMenuVisibility(true);
            SkinsUIHolder.DisableSkinsStore();
        }
        else
        {
            MenuUIHolder.SetCurrentMenuVisibility(false);
            SkinsUIHolder.ActivateSkinsStore();
        }
    }

    public void SetSettings()
    {
        if (SettingsUIHolder.isSettings)
        { //Activates the previous menu button - If it is on the settings, we set it to the menu view
            MenuUIHolder.SetCurrentMenuVisibility(true);
            SettingsUIHolder.DisableSettings();
        }
        else
        {
            MenuUIHolder.SetCurrentMenuVisibility(false);
            SettingsUIHolder.ActivateSettings();
        }
    }

    /// <summary>
    /// Opens the Pause panel, not the Settings panel.
    /// </summary>
    public void PopSettingsWindow()
    {
        PauseUIHolder.ActivatePause();
    }
    #endregion

    #region Custom Game Functions
    /// <summary>
    /// Sleeps and callback.
    /// </summary>
    /// <param name="time">Time.</param>
    /// <param name="callback">Callback.</param>
    public void Sleep(float time, System.Action callback, System.Func<bool> predicate = null)
    {
        // The coroutine runs on this component, so Unity stops it, and the callback is lost, if
        // this object is disabled or destroyed. The optional predicate is passed through to
        // Utilities.SleepAndExecute.
        StartCoroutine(Utilities.SleepAndExecute(time, callback, predicate));
    }

    public void InitCamera()
    {
        // Tweens are stopped first so a running GameTweenCamera or StartTweenCamera cannot
        // overwrite the menu position set next. Stopping this object also halts the camera-size
        // and text-fade ValueTo tweens, which run on this object.
        iTween.Stop(gameObject);
        iTween.Stop(Camera.main.gameObject);

        Camera.main.transform.position = new Vector3(0, 300f, -10f);
        Camera.main.orthographicSize = 600f;
    }

    public void GameTweenCamera()
    {
        // Moves the camera to y 0 and widens the orthographic size from its current value to 1280
        // over 1.5 s. iTween calls UpdateCameraSize by name, so that method must keep its name and
        // its single float parameter.
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("y", 0, "time", 1.5f, "easeType", iTween.EaseType.linear));
        iTween.ValueTo(gameObject, iTween.Hash("from", Camera.main.orthographicSize, "to", 1280, "time", 1.5f, "onupdate", "UpdateCameraSize", "easeType"
            , iTween.EaseType.linear));
    }

    public void StartTweenCamera()
    {
        // Drops the camera to y -600 over 1 s. iTween then calls SetLandMode by name on this
        // object, so after StartGame the state goes from Starting to Land.
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("y", -600, "time", 1f, "easeType", iTween.EaseType.easeOutExpo, "oncompletetarget", gameObject, "oncomplete", "SetLandMode"
            ));
    }

    void SetLandMode()
    {
        currGameState = GameStates.Land;
    }

    void UpdateCameraSize(float value)
    {
        Camera.main.orthographicSize = value;
    }

    void SetNewHighScore()
    {
        SoundManager.Instance.PlaySound(SoundManager.Instance.highscoreSE, .7f);
        PlayNewHighScore();
        ParticleSystemManager.instance.ActivateConfettiSystem(new Vector3(0, 300, 0));
    }

    /// <summary>
    /// Bonus levels show a random cheer on a pink background. Regular levels advance the colour
    /// level and may mark the first level as passed. Both kinds refresh the speed from the level
    /// table below level 12.
    /// </summary>
    public void SetNewLevel(bool bonus = false)
    {
        theRealMotherFuckerLevelCounter = CubeManager.instance.currPlayerLevel;
        theRealMotherFuckerColorLevel = CubeManager.instance.currColorLevel;

        if (!bonus)
        {
            // The colour level cycles through 1 to 5: from 5, the increment gives 6, which wraps
            // to 1. Bonus levels leave it unchanged, so the next regular level resumes the cycle.
            CubeManager.instance.currColorLevel++;
            if (CubeManager.instance.currColorLevel > 5)
            {
                CubeManager.instance.currColorLevel = 1;
            }
        }

        if (bonus)
        {
            isInBonusLevel = true;
            SoundManager.Instance.PlaySound(SoundManager.Instance.continueTextSE, .7f);
            string contString = string.Empty;
            // Random.Range with int arguments excludes the maximum, so 0 to 7 match the eight
            // cases and contString is always set.
            int randomInt = UnityEngine.Random.Range(0, 8);
            switch (randomInt)
            {
            case 0:
                contString = "Way to fly!";
                break;
            case 1:
                contString = "Hotshot!";
                break;
            case 2:
                contString = "All-Star!";
                break;
            case 3:
                contString = "Woohoo!";
                break;
            case 4:
                contString = "Up, up and away!";
                break;
            case 5:
                contString = "No gravity!";
                break;
            case 6:
                contString = "To infinity...";
                break;
            case 7:
                contString = "Space cowboy!";
                break;
            }
            PlayNewZoneAnimation(contString);
            background.SetBGColor(GameParameters.COLOR_PINK);
        }
        else
        {
            if (CubeManager.instance.currPlayerLevel == 2)
                passedFirstLevel = true;

            if (isInBonusLevel)
                isInBonusLevel = false; 

            background.SetBGColor(Utilities.ChooseBGColor(CubeManager.instance.currColorLevel));
        }

        // Levels 12 and above keep the previous speed. The table value is negated, so a levelSpeed
        // of 8 gives -8. In slow motion only currSpeedLevel takes the new value, and gameSpeed is
        // left alone.
        if (CubeManager.instance.currPlayerLevel < 12)
        {
            CubeManager.instance.currSpeedLevel = -CubeManager.instance.levelStatsDict[CubeManager.instance.currPlayerLevel].levelSpeed;
            if (!tomController.isSlowmo)
            {
                gameSpeed = CubeManager.instance.currSpeedLevel;
                lastSpeed = gameSpeed;
            }
        }
    }

    void PlayNewZoneAnimation(string theText)
    {
        // The banner is activated before its Animator plays, and the text starts white at zero
        // alpha. Two 0.7 s tweens fade it in and then, after a 0.7 s delay, out through
        // UpdateText. The banner is hidden at 1.5 s, just after the fade ends at 1.4 s.
        newLevelHolder.SetActive(true);
        Animator animatorNewLevel = newLevelHolder.GetComponent<Animator>();
        animatorNewLevel.Play("NewLevel");
        newLevelHolderText.color = GameParameters.COLOR_WHITE;
        newLevelHolderText.color = new Color(newLevelHolderText.color.r, newLevelHolderText.color.g, newLevelHolderText.color.b, 0);
        newLevelHolder.GetComponentInChildren<UnityEngine.UI.Text>().text = theText;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", "UpdateText", "time", .7f));
        iTween.ValueTo(gameObject, iTween.Hash("delay", .7f, "from", 1, "to", 0, "onupdate", "UpdateText", "time", .7f));
        Sleep(1.5f, delegate
        {
            DisableNewZoneAnimation();
        });
    }

    void DisableNewZoneAnimation()
    {
        newLevelHolder.SetActive(false);
    }

    void PlayNewHighScore()
    {
        // Follows the zone banner's pattern but keeps the text's existing colour. It fades in over
        // 0.7 s, starts fading out at 2 s, and hides at 3.5 s, after the fade ends at 2.7 s.
        newHighScoreHolder.SetActive(true);
        Animator animatorNewLevel = newHighScoreHolder.GetComponent<Animator>();
        animatorNewLevel.Play("NewLevel");
        UnityEngine.UI.Text newHighScoreText = newHighScoreHolder.GetComponentInChildren<UnityEngine.UI.Text>();
        newHighScoreText.color = new Color(newHighScoreText.color.r, newHighScoreText.color.g, newHighScoreText.color.b, 0);
        newHighScoreHolder.GetComponentInChildren<UnityEngine.UI.Text>().text = "New High Score!!!";
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", "UpdateTextHighScore", "time", .7f));
        iTween.ValueTo(gameObject, iTween.Hash("delay", 2f, "from", 1, "to", 0, "onupdate", "UpdateTextHighScore", "time", .7f));
        Sleep(3.5f, delegate
        {
            DisableNewHighscore();
        });
    }

    void DisableNewHighscore()
    {
        newHighScoreHolder.SetActive(false);
    }

    /// <summary>
    /// These are the iTween onupdate targets. They change only alpha, so the colour set beforehand
    /// stays.
    /// </summary>
    void UpdateText(float value)
    {
        newLevelHolderText.color = new Color(newLevelHolderText.color.r, newLevelHolderText.color.g, newLevelHolderText.color.b, value);
    }

    void UpdateTextHighScore(float value)
    {
        newHighScoreHolderText.color = new Color(newHighScoreHolderText.color.r, newHighScoreHolderText.color.g, newHighScoreHolderText.color.b, value);
    }

    #endregion

    #region Power Up Functions
    public void AddGold(int amount)
    {
        // Writes the new total through SavedParameters and refreshes the gold counter; a negative
        // amount subtracts.
        int currentGold = SavedParameters.GetParameter("Gold");
        SavedParameters.SetParamater("Gold", currentGold + amount);
        GoldUIHolder.SetGoldText();
    }

    #endregion
    //Used for emptying the trash
    #region Garbage and Land Stuff
    void EmptySpaceCollector()
    {
        // GetComponentsInChildren returns the collector's own transform and every descendant in
        // one array fetched before the loop, so changes made while recycling do not alter the
        // array being walked. A transform with several of these components gets each call.
        if (spaceGarbageCollector.transform.childCount > 0)
        {
            foreach (Transform leftover in spaceGarbageCollector.GetComponentsInChildren<Transform>())
            {
                if (leftover.GetComponent<FlyingAstroid>() != null)
                {
                    leftover.GetComponent<FlyingAstroid>().RecycleSelf();
                }
                if (leftover.GetComponent<Spaceship>() != null)
                {
                    leftover.GetComponent<Spaceship>().RecycleSelf();
                }
                if (leftover.GetComponent<Satellite>() != null)
                {
                    leftover.GetComponent<Satellite>().RecycleSelf();
                }
                if (leftover.GetComponent<FloatingAstroid>() != null)
                {
                    leftover.GetComponent<FloatingAstroid>().RecycleSelf();
                }
                if (leftover.GetComponent<Visibility>() != null)
                {
                    leftover.GetComponent<Visibility>().EmptyReload();
                }
            }
        }
    }

    public void AnimateLand()
    {
        // Moves the land down to y -1500 over 1.5 s. Its collider is switched off at once, so
        // nothing collides with it while it leaves, and DisableMikous runs when the move ends.
        // landAnimated stays true until InitLand.
        landAnimated = true;
        iTween.MoveTo(land, iTween.Hash("y", -1500, "easeType", iTween.EaseType.linear, "time", 1.5f));
        land.GetComponent<Collider2D>().enabled = false;
        Sleep(1.5f, delegate
        {
            land.GetComponent<Land>().DisableMikous();
        });
    }

    void InitLand()
    {
        // Undoes AnimateLand: clears the flag, re-enables the collider and calls StartWithMikous.
        landAnimated = false;
        land.GetComponent<Collider2D>().enabled = true;
        land.GetComponent<Land>().StartWithMikous();
    }
    #endregion

    #region Start and Stop Functions

    public void ResetGame(bool isContinue = false)
    {
        // Rebuilds the world in a fixed order: save parameters, restore the time scale, stop
        // tweens, reset the camera and background, recycle leftovers, then reset cubes, land, fuel
        // and the player, and finally reload the found objects. isContinue reaches only
        // CubeManager.InitCubeManager. The score, lastScore and continueSessionNum are left
        // untouched, so a continued run keeps its score.
        GC.Collect();
        SavedParameters.SaveParameters();
        // Needed because DoContinue sets the time scale to 0 while the purchase dialog is open.
        Time.timeScale = 1;
        flyingForceFactor = 1;
        // With no argument, iTween.Stop stops every tween in the scene, including the camera and
        // land moves.
        iTween.Stop();
        SoundManager.Instance.ResetMusicBGPitch();

        InitCamera();

        background.Init(false);
        EmptySpaceCollector();
        ParticleSystemManager.instance.DeactivateParticleSystem();

        DisableNewZoneAnimation();
        DisableNewHighscore();
        CubeManager.instance.DestroyAllCubes();
        CubeManager.instance.InitCubeManager(isContinue);

        InitLand();
        FuelManager.instance.InitFuelManager();
        tomController.InitTom();

        // Each object in the list must carry ObjectParameters; otherwise GetComponent returns null
        // and Reload throws.
        foreach (GameObject theObj in initObjList)
        {
            iTween.Stop(theObj);
            theObj.GetComponent<ObjectParameters>().Reload();
        }
    }

    public void StartGame(bool isContinue = false)
    {
        // A fresh start plays the full transition. A continue skips it and only swaps the Continue
        // screen for the game UI. In the tutorial the interstitial is skipped and the banner is
        // left as it is.
        if (!isContinue)
        {
            //Whenever starting a game, an interstitial pops.
            if (currGameState != GameStates.Tutorial)
            {
                POA.POAUtils.SyncObject<POA.POACockpit.AdsManager>.Instance.ShowInterstitial(POPs.G);
                POA.POAUtils.SyncObject<POA.POACockpit.AdsManager>.Instance.HideBanner();
            }
            
            currGameState = GameStates.Starting;
            SoundManager.Instance.PlaySound(SoundManager.Instance.buttonMenu);
            SoundManager.Instance.TransitionBG(SoundManager.Instance.backgroundMusic);
            StoreUIHolder.dontShowLifeAgain = false;
            SkinsUIHolder.dontShowGoldAgain = false;
            if (SkinsUIHolder.isSkins)
                SkinsUIHolder.DisableSkinsStore();

            StartTweenCamera();
            MenuUIHolder.TweenMenuOut();
            tomController.InitThrust();
        }

        if (ContinueUIHolder.isContinue)
        {
            ContinueUIHolder.DisableContinue();
        }

        GameUIHolder.ActivateGameUI();
    }

    public void GameOver()
    {
        // In the tutorial a loss restarts at once. The state is still Tutorial, so StartGame skips
        // the interstitial, and the cleared startTime makes the first Game frame re-time the run.
        if (currGameState == GameStates.Tutorial)
        {
            ResetGame();
            handTutorial.DisableHandTutorial();
            startTime = 0;
            StartGame();
        }
        else
        {
            // The analytics checks read CubeManager's current level before ResetGame reinitialises
            // CubeManager.
            CheckPostHighestLevel();
            CheckPostTotalTimeSpent();
            // After 2.5 s the lobby music plays only if the state is still Gameover, so a run
            // started within that time keeps the game music.
            Sleep(2.5f, delegate
            {
                if (currGameState == GameStates.Gameover)
                {
                    SoundManager.Instance.TransitionBG(SoundManager.Instance.lobbyMusic);
                }
            });
            POA.POAUtils.SyncObject<POA.POACockpit.AdsManager>.Instance.ShowBanner();
            POA.POACockpit.RateUs.Activate();
            ResetGame();

            currGameState = GameStates.Gameover;

            if (handTutorial.isActive)
            {
                handTutorial.DisableHandTutorial();
            }

            if (ContinueUIHolder.isContinue)
            {
                ContinueUIHolder.DisableContinue();
            }

            GameUIHolder.DisableGameUI();

            // The shown score text is parsed and saved rather than the float score, so the stored
            // high score matches what the player saw. The text is reset to 0 only after the menu
            // has copied it.
            SetHighScore(int.Parse(GameUIHolder.scoreText.text));
            latestHighScore = SavedParameters.GetParameter("Highscore");

            MenuUIHolder.ActivateMenu(false);
            MenuUIHolder.SetBestScore(latestHighScore.ToString());
            MenuUIHolder.SetCurrentScore(GameUIHolder.scoreText.text);

            GameUIHolder.scoreText.text = "0";
            // Clears per-run state, so the next run starts at zero with no continues, bonus level,
            // slow motion or free continue used.
            startTime = 0;
            score = 0;
            continueSessionNum = 0;
            lastScore = 0;
            isHighScore = false;
            isInBonusLevel = false;
            passedFirstLevel = false;
            inSlowmo = false;
            usedNyan = false;
        }
    }

    #endregion

    /// <summary>
    /// A completed video gives a free continue. Otherwise the cost follows continueSessionNum: 1
    /// heart on the first offer and 3 on the second, if the balance covers it. For example, with 2
    /// hearts on the second offer the check 2 &gt; 2 fails and the purchase dialog opens.
    /// </summary>
    public void DoContinue(bool video = false)
    {
        if (video)
        {
            Prime31.FlurryAnalytics.logEvent("VideoCompleted_Continue");
            DoTheContinueThing();
        }
        else
        {
            if (continueSessionNum == 1 && SavedParameters.GetParameter("Hearts") > 0)
            {
                RemoverHeart(1);
                DoTheContinueThing();
            }
            else if (continueSessionNum == 2 && SavedParameters.GetParameter("Hearts") > 2)
            {
                RemoverHeart(3);
                DoTheContinueThing();
            }
            else
            {
                // The game is frozen with timeScale 0 while the dialog is up, and the callback
                // restores 1 before acting. Button id "0" buys hearts, "1" ends the run, and any
                // other id only unfreezes the game.
                Time.timeScale = 0;
                inBuyProcess = true;
                POA.POACockpit.Cockpit.WillLeaveForActions();
                POA.POAUtils.SingletonGO<POA.POANative.DialogManager>.Instance.Dialog(
                    "Not Enough Hearts!",
                    "You need more hearts to continue.\n Buy 10 hearts for just $1.99?",
                    "Buy", "Cancel",
                    delegate(string clickedBtnId) {
                        Time.timeScale = 1;
                        switch (clickedBtnId)
                        {
                        case "0":
                            // yes - buy
                            StoreUIHolder.Buy10Hearts();
                            break;
                        case "1":
                            // no - go to game over
                            GameManager.instance.GameOver();
                            GameManager.instance.inBuyProcess = false;
                            break;
                        }
                    }
                );
            }
        }
    }

    public void DoTheContinueThing()
    {
        // The run resumes in place without the menu transition. The extra-life text shows only
        // when the suit-19 continue is used before any paid offer, while continueSessionNum is
        // still 0.
        Time.timeScale = 1;
        ResetGame(true);
        StartGame(true);
        SoundManager.Instance.PlaySound(SoundManager.Instance.continueTextSE, .7f);
        if (usedNyan && continueSessionNum == 0)
        {
            PlayNewZoneAnimation("EXTRA LIFE !");
        }
        else
        {
            PlayNewZoneAnimation("C O N T I N U E !!!");
        }
        tomController.InitThrust();
    }

    void OnApplicationPause(bool pause)
    {
        // The pause overlay appears when the app comes back; on suspend the play time is saved, as
        // the system may end the app without a quit.
        if (!pause)
        {
            DoPause();
            SavedParameters.SaveParameters();
        }
        else
        {
            SaveTotalTimeSpent();
        }
    }
    
    void InterstitialDismissedCallback(POPs pop, POA.POACockpit.InterstitialType intType, string text)
    {
        DoPause();
    }
    
    /// <summary>
    /// Shared by app resume and interstitial dismissal. Outside the Game state it does nothing, so
    /// menus are never covered by the overlay.
    /// </summary>
    void DoPause()
    {
        if (currGameState == GameManager.GameStates.Game)
        {
            PauseUIHolder.ActivateTapToContinue();
        }
    }

    void OnApplicationQuit()
    {
        // Total play time is saved on quit and on suspend (OnApplicationPause).
        SaveTotalTimeSpent();
    }

    #region Analytics

    void CheckPostHighestLevel()
    {
        // Logs a level event only when the run beats the saved highest level, so each level number
        // is reported at most once for the same saved data.
        int oldValue = SavedParameters.GetParameter("HighestLevelReached");
        int newLevel = CubeManager.instance.currPlayerLevel;
        if (newLevel > oldValue)
        {
            // New highest level!
            SavedParameters.SetParamater("HighestLevelReached", newLevel);
            SavedParameters.SaveParameters();
            POA.POACockpit.FacebookManager.LogAppEvent("Reached_Level_" + newLevel);
        }
    }

    void CheckPostTotalTimeSpent()
    {
        // Thresholds are in seconds, from 300 (5 minutes) up to 36000 (600 minutes). Each has its
        // own saved flag, so a milestone posts only once. The checks are independent, so a first
        // check at 700 s posts both the 5- and 10-minute events.
        if (currentTotalTime > 300 && SavedParameters.GetParameter("Posted5Min") == 0)
        {
            POA.POACockpit.FacebookManager.LogAppEvent("Total_Time_Spent_5_Minutes");
            SavedParameters.SetParamater("Posted5Min", 1);
            SavedParameters.SaveParameters();
        }
        if (currentTotalTime > 600 && SavedParameters.GetParameter("Posted10Min") == 0)
        {
            POA.POACockpit.FacebookManager.LogAppEvent("Total_Time_Spent_10_Minutes");
            SavedParameters.SetParamater("Posted10Min", 1);
            SavedParameters.SaveParameters();
        }
        if (currentTotalTime > 1200 && SavedParameters.GetParameter("Posted20Min") == 0)
        {
            POA.POACockpit.FacebookManager.LogAppEvent("Total_Time_Spent_20_Minutes");
            SavedParameters.SetParamater("Posted20Min", 1);
            SavedParameters.SaveParameters();
        }
        if (currentTotalTime > 1800 && SavedParameters.GetParameter("Posted30Min") == 0)
        {
            POA.POACockpit.FacebookManager.LogAppEvent("Total_Time_Spent_30_Minutes");
            SavedParameters.SetParamater("Posted30Min", 1);
            SavedParameters.SaveParameters();
        }
        if (currentTotalTime > 3600 && SavedParameters.GetParameter("Posted60Min") == 0)
        {
            POA.POACockpit.FacebookManager.LogAppEvent("Total_Time_Spent_60_Minutes");
            SavedParameters.SetParamater("Posted60Min", 1);
            SavedParameters.SaveParameters();
        }
        if (currentTotalTime > 5400 && SavedParameters.GetParameter("Posted90Min") == 0)
        {
            POA.POACockpit.FacebookManager.LogAppEvent("Total_Time_Spent_90_Minutes");
            SavedParameters.SetParamater("Posted90Min", 1);
            SavedParameters.SaveParameters();
        }
        if (currentTotalTime > 7200 && SavedParameters.GetParameter("Posted120Min") == 0)
        {
            POA.POACockpit.FacebookManager.LogAppEvent("Total_Time_Spent_120_Minutes");
            SavedParameters.SetParamater("Posted120Min", 1);
            SavedParameters.SaveParameters();
        }
        if (currentTotalTime > 10800 && SavedParameters.GetParameter("Posted180Min") == 0)
        {
            POA.POACockpit.FacebookManager.LogAppEvent("Total_Time_Spent_180_Minutes");
            SavedParameters.SetParamater("Posted180Min", 1);
            SavedParameters.SaveParameters();
        }
        if (currentTotalTime > 18000 && SavedParameters.GetParameter("Posted300Min") == 0)
        {
            POA.POACockpit.FacebookManager.LogAppEvent("Total_Time_Spent_300_Minutes");
            SavedParameters.SetParamater("Posted300Min", 1);
            SavedParameters.SaveParameters();
        }
        if (currentTotalTime > 36000 && SavedParameters.GetParameter("Posted600Min") == 0)
        {
            POA.POACockpit.FacebookManager.LogAppEvent("Total_Time_Spent_600_Minutes");
            SavedParameters.SetParamater("Posted600Min", 1);
            SavedParameters.SaveParameters();
        }
    }

    void SetTotalTimeSpent()
    {
        currentTotalTime += Time.deltaTime;
    }

    void SaveTotalTimeSpent()
    {
        // Saves immediately, because it runs on suspend and quit, when a later save may never
        // come.
        SavedParameters.SetFloat("TotalTimeSpent", currentTotalTime);
        SavedParameters.SaveParameters();
    }

    #endregion

    /// <summary>
    /// Unity serializes the public currGameState field by these numbers, so changing them changes
    /// what a value stored in the scene means.
    /// </summary>
    public enum GameStates
    {
        Game = 0,
        Pause = 1,
        Gameover = 2,
        Continue = 3,
        GameEnded = 4,
        Limbo = 5,
        Land = 6,
        Starting = 7,
        Tutorial = 8,
        WaitingForStart = 9,
    }
}
