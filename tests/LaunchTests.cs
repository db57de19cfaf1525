using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Job 1: launch, first-run defaults, the menu, and settings kept across a restart.</summary>
public class LaunchTests
{
    internal static string NewPrefs()
    {
        return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
    }

    [Fact]
    public void FirstLaunchShowsTheMenuWithDefaultCounters()
    {
        string first = Session.Start(NewPrefs());
        Assert.DoesNotContain("Menu_SettingsButton", first.Split('\n')[2]);

        string menu = Session.Run("wait 1.2");
        Assert.Contains("state Gameover", menu);
        Assert.Contains("Gold_Counter: \"0\"", menu);
        Assert.Contains("Hearts_Counter: \"7\"", menu);
        Assert.Contains("Menu_SettingsButton", menu);
        Assert.Contains("Menu_TapToStart_Button1", menu);
    }

    [Fact]
    public void SettingsSurviveARestart()
    {
        string prefs = NewPrefs();
        Session.Start(prefs);
        Session.Run("wait 1.2");
        Assert.Contains("SFX is ON", Session.Run("click Menu_SettingsButton"));
        Assert.Contains("SFX is OFF", Session.Run("click Settings_SFXButton"));
        Session.Run("quit");

        Session.Start(prefs);
        string menu = Session.Run("wait 1.2");
        Assert.Contains("Hearts_Counter: \"7\"", menu);
        Assert.Contains("SFX is OFF", Session.Run("click Menu_SettingsButton"));
    }
}
