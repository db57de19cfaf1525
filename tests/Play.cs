using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the host's session, as a user types it.</summary>
internal static class Play
{
    public static string NewPrefs()
    {
        return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
    }

    /// <summary>A launch with its own prefs file and a fixed seed; returns the first screen.</summary>
    public static string Start(string prefs = null)
    {
        return Session.Start(prefs ?? NewPrefs(), 1);
    }

    /// <summary>Types each command in turn; returns the last screen.</summary>
    public static string Run(params string[] commands)
    {
        string screen = "";
        foreach (string command in commands)
        {
            screen = Session.Run(command);
        }
        return screen;
    }

    /// <summary>From the menu to the first touch of a round: Tom hovers and play has begun.</summary>
    public static string StartRound()
    {
        return Run("wait 2", "click Menu_TapToStart_Button1", "wait 3", "touch 360 300", "release");
    }
}
