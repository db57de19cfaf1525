/*
 * Covers pausing when the app goes to the background, the back key in menu panels and in flight
 * with its exit dialog, and the popup that old users see. Each test drives the game through
 * Play.Run and checks the screen text for state, labels and open dialogs.
 */
using Xunit;

/// <summary>Jobs 1 (the old users' popup), 9 (pause) and 13 (back key).</summary>
public class PauseTests
{
    [Fact]
    public void ComingBackMidFlightShowsTapToContinueThenCountsDown()
    {
        Play.Start();
        Play.StartRound();
        // Sends the app to the background one second into the flight.
        Play.Run("wait 1", "background");
        string paused = Play.Run("foreground");
        Assert.Contains("state Pause", paused);
        Assert.Contains("Pause_TapToContinueText: \"Tap to continue\"", paused);

        // Tapping starts a countdown from 3. The waits land on 2, then 1, then the resumed game at
        // time scale 1 with every Pause_ element gone.
        Assert.Contains("Pause_Countdown: \"3\"", Play.Run("click Pause_TapToContinue"));
        Assert.Contains("Pause_Countdown: \"2\"", Play.Run("wait 0.5"));
        Assert.Contains("Pause_Countdown: \"1\"", Play.Run("wait 0.35"));
        string resumed = Play.Run("wait 0.7");
        Assert.Contains("state Game  timeScale 1 ", resumed);
        Assert.DoesNotContain("Pause_", resumed);
    }

    [Fact]
    public void ComingBackToTheMenuDoesNotPause()
    {
        Play.Start();
        // Going to the background and back on the menu leaves the Gameover state and shows no
        // pause.
        Play.Run("wait 1.2", "background");
        string menu = Play.Run("foreground");
        Assert.Contains("state Gameover", menu);
        Assert.DoesNotContain("Tap to continue", menu);
    }

    [Theory]
    [InlineData("Menu_SettingsButton")]
    [InlineData("Menu_SkinsButton")]
    [InlineData("Menu_StoreButton")]
    public void BackKeyClosesAnOpenPanel(string panelButton)
    {
        Play.Start();
        Play.Run("wait 1.2", "click " + panelButton);
        // Escape closes whichever panel is open and brings back the menu without opening the exit
        // dialog.
        string menu = Play.Run("key escape", "wait 0.1");
        Assert.Contains("Menu_TapToStart_Button1", menu);
        Assert.DoesNotContain("dialog:", menu);
    }

    [Fact]
    public void TheExitDialogOnTheMenuTakesNoTapsUntilAnswered()
    {
        Play.Start();
        // Escape on the menu opens the exit dialog. Clicks and touches are refused while it is
        // open.
        Play.Run("wait 1.2", "key escape");
        Assert.DoesNotContain("SFX is", Play.Run("click Menu_SettingsButton"));
        Assert.StartsWith("A dialog is open", Play.Run("touch 360 640"));
        // Answer 0 closes the dialog, and the settings button works again.
        Assert.Contains("SFX is ON", Play.Run("dialog 0", "click Menu_SettingsButton"));
    }

    [Fact]
    public void BackKeyInFlightAsksToExitNoKeepsPlayingYesQuits()
    {
        Play.Start();
        Play.StartRound();
        Assert.Contains("dialog: Exit: Are you sure you want to exit? [0 No] [1 Yes]", Play.Run("key escape", "wait 0.1"));
        // Answering No keeps the round going with the dialog closed.
        Play.Run("dialog 0");
        string playing = Play.Run("wait 1");
        Assert.Contains("state Game ", playing);
        Assert.DoesNotContain("dialog:", playing);

        Play.Run("key escape", "wait 0.1");
        // Answering Yes quits the game.
        Assert.Equal("The game has quit.\n", Play.Run("dialog 1"));
    }

    [Fact]
    public void AnOldUsersLaunchShowsThePopupWhoseButtonBringsTheMenu()
    {
        string prefs = Play.NewPrefs();
        Play.Start(prefs);
        // Marks the player as an old user in the shared prefs, so the second launch shows the
        // popup.
        SavedParameters.SetBool(SavedParameters.OLD_USER, true);
        SavedParameters.SaveParameters();
        Play.Start(prefs);
        string popup = Play.Run("wait 1.2");
        // The popup's button is the only one, and the menu counters are hidden.
        Assert.Contains("buttons: Popup_Button\n", popup);
        Assert.DoesNotContain("Gold_Counter", popup);

        string menu = Play.Run("click Popup_Button", "wait 1");
        Assert.Contains("Gold_Counter: \"0\"", menu);
        Assert.Contains("Menu_TapToStart_Button1", menu);
        Assert.DoesNotContain("Popup_", menu);
        // Pressing the popup button brings the menu and sets the V2_ACTIVATED flag.
        Assert.True(SavedParameters.GetBool(SavedParameters.V2_ACTIVATED));
    }
}
