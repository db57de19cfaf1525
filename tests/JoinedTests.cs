/*
 * Runs the app's third-party integrations through the real scene: Facebook sharing and event
 * logging, sign-in and leaderboard posting, in-app billing, rewarded video, local notifications
 * and invite sharing. Each test starts the game with Play.Start, drives it with Play.Run commands
 * or by calling a manager found in the scene, and checks the returned screen text for log lines.
 * Some tests set static hooks or events and undo them in finally blocks so later tests start
 * clean.
 */
using System;
using POA.POACockpit;
using UnityEngine;
using Xunit;

/// <summary>Job 14: the classes joined from other versions, each on its stand-in, in the host's scene.</summary>
public class JoinedTests
{
    /// <summary>
    /// FindObjectOfType returns the first active loaded object of that type, or null when the scene
    /// has none.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    [Fact]
    public void TheShareButtonAfterARecordSharesThroughFacebook()
    {
        // Facebook activates the app during launch, so the line is already in the startup output.
        Assert.Contains("log: [Facebook] activate app", Play.Start());
        // A best of 1 seen on the menu already, so the next better score is a record.
        SavedParameters.SetParamater("Highscore", 1);
        // Sets the menu label as well as the saved parameter, so the menu starts out showing a
        // best of 1.
        GameManager.instance.MenuUIHolder.SetBestScore("1");
        Play.StartRound();
        // Nothing in the way, so the flight lasts until the score beats 1.
        foreach (CubeHolder block in CubeManager.instance.GetComponentsInChildren<CubeHolder>())
        {
            block.RemoveAll();
        }
        // Four seconds of unobstructed flight is enough for the score to pass the best of 1.
        Play.Run("wait 4");
        // Ends the round directly. The one-second wait that follows lets the menu come up with its
        // record label and share button.
        GameManager.instance.GameOver();
        string menu = Play.Run("wait 1");
        Assert.Contains("Menu_BestScore: \"New Record\"", menu);
        Assert.Contains("Menu_ShareButton", menu);

        string shared = Play.Run("click Menu_ShareButton");
        // The expected share line embeds the highscore as saved after the round, so it matches
        // whatever score the flight reached.
        Assert.Contains("log: [Facebook] feed share https://game.invalid/share \"the game\" \"Install NOW!\" \"New record: "
            + SavedParameters.GetParameter("Highscore") + " m\" https://game.invalid/icon.png", shared);
        // Sharing leaves the player logged in to Facebook.
        Assert.True(Facebook.Unity.FB.IsLoggedIn);
    }

    [Fact]
    public void FacebookLogsEachScoreMilestoneOnceAndEveryListedGameCount()
    {
        Play.Start();
        FacebookManager facebook = Find<FacebookManager>();
        facebook.PostHighScoreEvent(40);
        // Posting 40 logs only the 20 milestone, because 50 is above the score.
        Assert.Contains("log: [Facebook] event High Score 20\n", Play.Run("screen"));
        facebook.PostHighScoreEvent(160);
        string events = Play.Run("screen");
        // Assumes each screen holds only the lines logged since the previous Play call. The 20
        // milestone logged earlier must not be logged again.
        Assert.DoesNotContain("High Score 20\n", events);
        foreach (int milestone in new[] { 50, 75, 100, 125, 150 })
        {
            Assert.Contains("log: [Facebook] event High Score " + milestone + "\n", events);
        }
        Assert.DoesNotContain("High Score 200", events);
        // Every milestone up to 150 has already been logged, so posting 150 again adds nothing.
        facebook.PostHighScoreEvent(150);
        Assert.DoesNotContain("High Score", Play.Run("screen"));

        for (int game = 1; game <= 5; game++)
        {
            facebook.PostGameCounterEvents();
        }
        // Five calls bring the game count to 5, which is a count that gets logged.
        Assert.Contains("log: [Facebook] event Games Played: 5\n", Play.Run("screen"));
    }

    [Fact]
    public void ASignedInPlayerIsSignedInAtStartAndTheUnpostedBestIsPosted()
    {
        // A fresh prefs store. Passing it to both Start calls makes the second launch see what the
        // first one saved.
        string prefs = Play.NewPrefs();
        Assert.DoesNotContain("[Social] signed in", Play.Start(prefs));
        // Marks the player as having signed in before, so the next launch signs in on its own.
        SecurePlayerPrefs.SetInt("DidLoginToPlay", 1, null);
        SavedParameters.SetParamater("Highscore", 42);
        SavedParameters.SaveParameters();

        string start = Play.Start(prefs);
        Assert.Contains("log: [Social] signed in", start);
        Assert.Contains("log: [Social] score 42 posted to LEADERBOARD_ID_PLACEHOLDER", start);
        // A successful post at startup leaves the failure flag at 0. The default of 1 makes a
        // missing key fail the check.
        Assert.Equal(0, SecurePlayerPrefs.GetInt("FailedToPostHighScore", 1, null));

        GameServiceManager services = Find<GameServiceManager>();
        // A score of 0 posts nothing.
        services.PostHighScore(0);
        Assert.DoesNotContain("[Social] score", Play.Run("screen"));
        services.PostHighScore(57);
        Assert.Contains("log: [Social] score 57 posted", Play.Run("screen"));
    }

    [Fact]
    public void BillingStartsWithTheInventoryAndPaidProductsAreGrantedAndConsumed()
    {
        string start = Play.Start();
        Assert.Contains("log: [OpenIAB] init, billing supported\nlog: [OpenIAB] inventory: nothing owned", start);
        OpenIABManager iab = Find<OpenIABManager>();
        try
        {
            // Names the product whose next purchase succeeds. The finally block resets it to null,
            // so later purchases are not forced.
            OnePF.OpenIAB.TestSucceedNext = "mtdoublegold";
            iab.PurhcaseDoubleGold();
            // The double-gold product is granted by setting DonaldSuit to 1.
            Assert.Equal(1, SavedParameters.GetParameter("DonaldSuit"));

            OnePF.OpenIAB.TestSucceedNext = "mthearts100";
            iab.Purhcase100Hearts();
            string screen = Play.Run("screen");
            // The default 7 hearts plus the 100 bought give 107, and the hearts product is then
            // consumed.
            Assert.Contains("Hearts_Counter: \"107\"", screen);
            Assert.Contains("log: [OpenIAB] consumed mthearts100", screen);
        }
        finally
        {
            OnePF.OpenIAB.TestSucceedNext = null;
        }
    }

    [Fact]
    public void TheVideoButtonShowsWhenAVideoIsReadyAndAVideoPausesAndMutes()
    {
        Play.Start();
        // The menu is up after 1.2 s, so the skins button can be clicked.
        Play.Run("wait 1.2", "click Menu_SkinsButton");
        RewardedVideoScript video = GameManager.instance.SkinsUIHolder.GetComponent<RewardedVideoScript>();
        Assert.True(video.ShowVideoButton());
        Assert.True(video.videoButton.activeSelf);

        // -1 marks that the handler has not run yet, because a real reading would be 0 or 1.
        float timeScale = -1, volume = -1;
        // Records time scale and volume at the moment the video starts.
        Action<bool> during = started => { timeScale = Time.timeScale; volume = AudioListener.volume; };
        AdsManager.RewardedVideoStartedEvent += during;
        try
        {
            Play.Run("click " + video.videoButton.name);
        }
        finally
        {
            // The event is static, so the handler is removed even when the click throws, and it
            // cannot fire in later tests.
            AdsManager.RewardedVideoStartedEvent -= during;
        }
        Assert.Equal(0f, timeScale);
        Assert.Equal(0f, volume);
        // After the video, time and sound are back at 1.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void TheTestNotificationIsScheduledInTheBackgroundAndCancelledOnReturn()
    {
        Play.Start();
        Find<NotificationManagerController>().showTestNotification = true;
        // With the test flag on, going to the background schedules the test notification.
        Assert.Contains(".scheduleNotification(Test Title, Test Body, 5)", Play.Run("background"));
        // Returning to the foreground cancels every pending notification.
        Assert.Contains(".cancelAll()", Play.Run("foreground"));
    }

    [Fact]
    public void TheShareGamesButtonSendsTheInvite()
    {
        Play.Start();
        // The share-games button needs the menu, which is shown after 1.2 s. The output holds the
        // invite text and an Android activity start.
        string shared = Play.Run("wait 1.2", "click Menu_ShareGamesButton");
        Assert.Contains("Fly with me!\nhttp://link.example/invite", shared);
        Assert.Contains(".startActivity(", shared);
    }
}
