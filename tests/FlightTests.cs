using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Jobs 3, 5 and 8: flying and fuel, what ends a flight, game over and the record.</summary>
public class FlightTests
{
    /// <summary>Puts pool object poolId (7 an asteroid, 20 a laser) in Tom's column of the next block above the screen.</summary>
    internal static void ObstacleAhead(int poolId)
    {
        CubeHolder block = Engine.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<CubeHolder>())
            .Where(b => b != null && b.transform.position.y > 1300).OrderBy(b => b.transform.position.y).First();
        block.AddPrefab(poolId, 5, 4.5f);
    }

    /// <summary>Starts a round in which Tom touches nothing: no pickup or crash changes what a test measures.</summary>
    static void StartUntouchableRound()
    {
        Play.StartRound();
        GameManager.instance.tomController.tomCollider.enabled = false;
    }

    /// <summary>Waits a tenth of a second at a time until the screen shows text; returns that screen.</summary>
    internal static string Until(string text, int steps = 80)
    {
        string screen = Play.Run("screen");
        for (int i = 0; i < steps && !screen.Contains(text); i++)
        {
            screen = Play.Run("wait 0.1");
        }
        Assert.Contains(text, screen);
        return screen;
    }

    [Fact]
    public void DraggingSteersTiltsAndBurnsFuelAndReleasingDrifts()
    {
        Play.Start();
        StartUntouchableRound();
        string dragged = Play.Run("touch 360 300", "move 420 300", "move 480 300", "move 540 300");
        Assert.Contains("Tom (557, 359)", dragged);
        Assert.Contains("flight: fuel bar green, tilt -42", dragged);
        Assert.Contains("drifting", Play.Run("release"));
        Assert.Contains("Tom (612, 359)", Play.Run("wait 0.5"));
        // Time alone burns 2% a second; six strokes burn some 4%.
        string[] strokes = { "touch 360 300", "move 220 300", "move 360 300", "move 220 300", "move 360 300", "move 220 300", "move 360 300", "release" };
        Assert.Matches("fuel 9[4-6]%", Play.Run(strokes));
        FuelManager fuel = FuelManager.instance;
        fuel.powerBlock.sizeDelta = new Vector2(fuel.powerBlockLength * 0.63f, 30);
        Assert.Contains("fuel bar yellow, tilt", Play.Run(strokes));
        fuel.powerBlock.sizeDelta = new Vector2(fuel.powerBlockLength * 0.17f, 30);
        string low = Play.Run(strokes);
        Assert.Contains("fuel bar red", low);
        Assert.Contains("low fuel: alarm flames", low);
        Until("low fuel: alarm flames red background");
    }

    /// <summary>Tom is put to sleep for the next round, which stops his fall. The waits keep the
    /// physics steps in time with the first launch's, which then ends at the same height.</summary>
    [Fact]
    public void ARoundAfterAFallLaunchesTomFromRest()
    {
        Play.Start();
        string launch = "click Menu_TapToStart_Button1";
        string first = Play.Run("wait 2", launch, "wait 4");
        Assert.Contains("state WaitingForStart", first);
        Play.Run("touch 360 900", "move 360 0", "release", "wait 5.05");
        string second = Play.Run(launch, "wait 4");
        Assert.Contains("state WaitingForStart", second);
        Assert.Contains("Tom (0, 359)", first);
        Assert.Contains("Tom (0, 359)", second);
    }

    [Fact]
    public void AFingerThatRestsAfterAMoveStillDriftsTomOnRelease()
    {
        Play.Start();
        StartUntouchableRound();
        Play.Run("touch 360 640", "move 330 640", "wait 0.5");
        float rested = Round.Tom.position.x;
        Play.Run("release", "wait 0.5");
        Assert.True(Round.Tom.position.x < rested - 20);
    }

    [Theory]
    [InlineData("asteroid", "exploded", "0.2")]
    [InlineData("laser", "burnt", "0.2")]
    [InlineData("fall", "drifting", "1")]
    [InlineData("empty tank", "fuel 0%", "0.2")]
    public void EachEndOfAFlightLeadsToTheContinueOffer(string cause, string mark, string timeScale)
    {
        Play.Start();
        Play.StartRound();
        GameManager.instance.passedFirstLevel = true;
        switch (cause)
        {
            case "asteroid":
                ObstacleAhead(7);
                break;
            case "laser":
                ObstacleAhead(20);
                break;
            case "fall":
                Play.Run("touch 360 1000", "move 360 800", "move 360 600", "move 360 400", "release");
                break;
            default:
                FuelManager.instance.powerBlock.sizeDelta = new Vector2(2, 30);
                break;
        }
        Until(mark);
        string offer = Until("state Continue");
        Assert.Contains("timeScale " + timeScale + " ", offer);
        Until("Continue_TimerText: \"3\"");
        if (cause == "empty tank")
        {
            Assert.Contains(" scale 0 ", offer);
        }
        Until("Continue_TimerText: \"1\"", 30);
        Until("state Gameover", 20);
    }

    [Fact]
    public void GameOverShowsTheScoresAndARecordIsCelebratedSavedAndPosted()
    {
        string prefs = Play.NewPrefs();
        string[] fall = { "touch 360 1000", "move 360 800", "move 360 600", "move 360 400", "release", "wait 1.5" };
        Play.Start(prefs);
        StartUntouchableRound();
        Play.Run("wait 2");
        string first = Play.Run(fall);
        Assert.Contains("state Gameover", first);
        Assert.Contains("Menu_BestScore: \"Best: 1 m\" | Menu_CurrentScore: \"1 m\"", first);
        Assert.Contains("log: [GameServices] score 1 posted", first);
        Assert.Contains("log: [Facebook] event Reached_Level_1", first);
        // No record: the share button's image is hidden, so it can't be tapped.
        Assert.DoesNotContain("[Facebook] feed", Play.Run("click Menu_ShareButton"));

        StartUntouchableRound();
        string banner = Until("NewHighScore_Holder_Text: \"New High Score!!!\"", 40);
        Assert.Contains("confetti", banner);
        GameManager.instance.currentTotalTime = 301;
        string record = Play.Run(fall);
        int score = int.Parse(Regex.Match(record, "Menu_CurrentScore: \"(\\d+) m\"").Groups[1].Value);
        Assert.True(score > 1);
        Assert.Contains("Menu_BestScore: \"New Record\"", record);
        Assert.Contains("Menu_ShareButton", record);
        Assert.DoesNotContain("Menu_ShareGamesButton", record);
        Assert.Contains("log: [GameServices] score " + score + " posted", record);
        Assert.Contains("log: [Facebook] event Total_Time_Spent_5_Minutes", record);
        Assert.Contains("log: [AppsFlyer] event af_level_achieved {af_score=" + score, record);

        Play.Run("quit");
        Play.Start(prefs);
        Assert.Equal(score, SavedParameters.GetParameter("Highscore"));
    }

    [Theory]
    [InlineData(0.62f, "green", false)]
    [InlineData(0.60f, "yellow", false)]
    [InlineData(0.16f, "yellow", false)]
    [InlineData(0.14f, "red", true)]
    public void TheFuelBarTurnsYellowBelow61AndRedWithTheWarningBelow15Percent(float share, string colour, bool low)
    {
        Play.Start();
        Play.StartRound();
        FuelManager.instance.SetFuel(FuelManager.instance.powerBlockLength * share);
        Assert.Contains("fuel bar " + colour, Play.Run("screen"));
        Assert.Equal(low, FuelManager.instance.isLow);
    }

    /// <summary>
    /// A score segment counts its elapsed time at the current rate on top of the banked score; slow
    /// motion banks the score and starts a segment at half the rate.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ScoreIsTheBankedScorePlusTheSegmentsTimeAtTheCurrentRate(bool slowmo)
    {
        Play.Start();
        StartUntouchableRound();
        Play.Run("wait 3");
        GameManager game = GameManager.instance;
        float before = game.score;
        float rate = game.scoreSpeed;
        if (slowmo)
        {
            game.tomController.currPowerup = MajorTomController.PowerupType.Slowmo;
        }
        Play.Run("wait 1");
        float expected = slowmo ? 0.5f * game.scoreSpeed * (1 - 1 / 60f) : (before / rate + 1) * game.scoreSpeed - before;
        Assert.InRange(game.score - before, expected * 0.97f, expected * 1.03f);
    }
}
