/*
 * Tests of the continue offer drive the whole game through Play, whose Run commands return the
 * screen as text, and check that text for counters, states and log lines. CrashToOffer is the
 * shared setup: it sets the hearts, puts an asteroid in Tom's path and waits for the offer,
 * returning that screen. FlyOn clears Round and touches and releases to fly on after a continue.
 * Each test starts the game and a round first, because the helpers read GameManager.instance and
 * the live round.
 */
using POA.POANative;
using Xunit;

/// <summary>Job 7: the continue offer and each way out of it.</summary>
public class ContinueTests
{
    /// <summary>A round past the first level (where continues begin), Tom flying into an asteroid, until the offer shows.</summary>
    static string CrashToOffer(int hearts = 7)
    {
        GameManager.instance.passedFirstLevel = true;
        SavedParameters.SetParamater("Hearts", hearts);
        // The counter is refreshed after the hearts are set, so that later screens show the new
        // count.
        GameManager.instance.GoldUIHolder.SetHeartsText();
        Round.Clear();
        FlightTests.ObstacleAhead(7);
        return FlightTests.Until("Continue_ContinueText");
    }

    static string FlyOn()
    {
        Round.Clear();
        return Play.Run("wait 3", "touch 360 300", "release");
    }

    [Fact]
    public void TheFirstContinueCostsOneHeartTheSecondThreeAndTheThirdDeathEndsTheRound()
    {
        Play.Start();
        Play.StartRound();
        Play.Run("wait 2");
        // The heart button's counter is the price of the continue on offer: 1 for the first.
        Assert.Contains("Continue_HeartButtonCounter: \"1\"", CrashToOffer());
        float banked = GameManager.instance.score;
        string first = Play.Run("click Continue_HeartButton");
        Assert.Contains("Hearts_Counter: \"6\"", first);
        Assert.Contains("NewLevel_Holder_Text: \"C O N T I N U E !!!\"", first);
        Assert.Contains("state Game ", FlyOn());
        // Continuing keeps the score banked before the crash.
        Assert.True(GameManager.instance.score >= banked);

        FlightTests.ObstacleAhead(7);
        // The second offer costs 3, so the 6 hearts left drop to 3.
        Assert.Contains("Continue_HeartButtonCounter: \"3\"", FlightTests.Until("Continue_ContinueText"));
        Assert.Contains("Hearts_Counter: \"3\"", Play.Run("click Continue_HeartButton"));
        FlyOn();
        FlightTests.ObstacleAhead(7);
        // No third continue is bought, so the round runs on to game over, with the current score
        // on the menu.
        Assert.Contains("Menu_CurrentScore", FlightTests.Until("state Gameover"));
    }

    [Fact]
    public void WithTooFewHeartsCancelEndsTheRound()
    {
        Play.Start();
        Play.StartRound();
        CrashToOffer(0);
        string dialog = Play.Run("click Continue_HeartButton");
        Assert.Contains("dialog: Not Enough Hearts!", dialog);
        // With 0 hearts the button opens the buy dialog and pauses the game at timeScale 0.
        Assert.Contains("timeScale 0 ", dialog);
        // Dialog button 1 (cancel) ends the round.
        Assert.Contains("state Gameover", Play.Run("dialog 1"));
    }

    [Fact]
    public void WithTooFewHeartsBuyFailsUnpaidAndTheOfferComesBack()
    {
        Play.Start();
        Play.StartRound();
        CrashToOffer(0);
        Play.Run("click Continue_HeartButton");
        // Button 0 buys. The purchase fails, and the screen goes back to the running offer with
        // its timer at 3 and no heart spent.
        string back = Play.Run("dialog 0");
        Assert.Contains("log: [OpenIAB] purchase mthearts10 failed", back);
        Assert.Contains("state Continue  timeScale 1 ", back);
        Assert.Contains("Continue_TimerText: \"3\"", back);
        Assert.Contains("Hearts_Counter: \"0\"", back);
        Assert.DoesNotContain("Please wait", back);
        Assert.False(GameManager.instance.inBuyProcess);
        Assert.Null(DialogManager.Open);
    }

    [Fact]
    public void TheVideoContinuesTheFlightForFree()
    {
        Play.Start();
        Play.StartRound();
        CrashToOffer();
        string continued = Play.Run("click Continue_VideoButton");
        Assert.Contains("log: [Ads] rewarded video shown and watched", continued);
        Assert.Contains("C O N T I N U E !!!", continued);
        // Watching the video spends no hearts: 7 before and 7 after.
        Assert.Contains("Hearts_Counter: \"7\"", continued);
        Assert.Contains("state Game ", FlyOn());
    }

    [Fact]
    public void Suit19GetsOneFreeContinue()
    {
        Play.Start();
        // The suit is saved before StartRound, so the round starts with it.
        SavedParameters.SetParamater("CurrentSuit", 19);
        Play.StartRound();
        GameManager.instance.passedFirstLevel = true;
        FlightTests.ObstacleAhead(7);
        // With this suit, the first crash gives an extra life instead of the offer, and no hearts
        // are spent.
        Assert.Contains("state Land", FlightTests.Until("NewLevel_Holder_Text: \"EXTRA LIFE !\""));
        Assert.Contains("Hearts_Counter: \"7\"", FlyOn());
        // The next crash brings the normal offer, still at the first price of 1.
        Assert.Contains("Continue_HeartButtonCounter: \"1\"", CrashToOffer());
    }

    [Fact]
    public void ATapOutsideTheOfferSkipsToGameOver()
    {
        Play.Start();
        Play.StartRound();
        CrashToOffer();
        // A tap at y 600 lands on the offer and leaves it open. A tap at y 1200 skips to game
        // over.
        Assert.Contains("state Continue", Play.Run("touch 360 600", "release"));
        Assert.Contains("state Gameover", Play.Run("touch 360 1200"));
    }

    [Theory]
    [InlineData(1, 1, 0)]
    [InlineData(1, 0, -1)]
    [InlineData(2, 3, 0)]
    [InlineData(2, 2, -1)]
    public void AContinueCostsOneHeartThenThreeElseTheBuyDialogOpens(int continueNumber, int hearts, int heartsAfter)
    {
        Play.Start();
        Play.StartRound();
        // Setting continueSessionNum picks which continue DoContinue pays for, without needing a
        // crash.
        GameManager.instance.continueSessionNum = continueNumber;
        SavedParameters.SetParamater("Hearts", hearts);
        GameManager.instance.DoContinue();
        // A heartsAfter of -1 marks the case with too few hearts: the buy dialog opens and the
        // hearts stay as they were. For example, 2 hearts for a second continue costing 3 stay at
        // 2.
        Assert.Equal(heartsAfter < 0, DialogManager.Open != null);
        Assert.Equal(heartsAfter < 0 ? hearts : heartsAfter, SavedParameters.GetParameter("Hearts"));
    }
}
