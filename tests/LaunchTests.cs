/*
 * Checks what a first launch shows and that a settings choice persists. A restart is modelled by
 * calling Play.Start again with the same prefs store.
 */
using Xunit;

/// <summary>Job 1: launch, first-run defaults, the menu, and settings kept across a restart.</summary>
public class LaunchTests
{
    [Fact]
    public void FirstLaunchShowsTheMenuWithDefaultCounters()
    {
        string first = Play.Start();
        // At launch, before the menu appears, there are no buttons.
        Assert.Contains("buttons: \n", first);

        // After 1.2 s the menu is shown in the Gameover state with 0 gold and 7 hearts.
        string menu = Play.Run("wait 1.2");
        Assert.Contains("state Gameover", menu);
        Assert.Contains("Gold_Counter: \"0\"", menu);
        Assert.Contains("Hearts_Counter: \"7\"", menu);
        Assert.Contains("Menu_SettingsButton", menu);
        Assert.Contains("Menu_TapToStart_Button1", menu);
    }

    [Fact]
    public void SettingsSurviveARestart()
    {
        string prefs = Play.NewPrefs();
        Play.Start(prefs);
        Play.Run("wait 1.2");
        Assert.Contains("SFX is ON", Play.Run("click Menu_SettingsButton"));
        Assert.Contains("SFX is OFF", Play.Run("click Settings_SFXButton"));
        // Ends this run. The next Start with the same prefs is the restart.
        Play.Run("quit");

        Play.Start(prefs);
        // The hearts are unchanged and the SFX choice is still OFF.
        Assert.Contains("Hearts_Counter: \"7\"", Play.Run("wait 1.2"));
        Assert.Contains("SFX is OFF", Play.Run("click Menu_SettingsButton"));
    }
}
