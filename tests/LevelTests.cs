using Xunit;

/// <summary>Job 4: blocks from the level tables scroll down, come back refilled, and gates raise the level.</summary>
public class LevelTests
{
    [Fact]
    public void TheFirstGateRaisesLevelSpeedAndColour()
    {
        Play.Start();
        string screen = Play.StartRound();
        Assert.Contains("level 1  colour 0  speed -10", screen);
        Assert.Contains("blocks: y ", screen);

        // Tom hovers in the middle; the gate comes after level 1's blocks and the buffer.
        for (int i = 0; i < 40 && !screen.Contains("colour 1"); i++)
        {
            screen = Play.Run("wait 0.5");
        }
        Assert.Contains("state Game", screen);
        Assert.Contains("level 2  colour 1  speed", screen);
        // The new level's speed; a slow-motion power-up picked at the gate holds it back a while.
        Assert.Equal(-11f, CubeManager.instance.currSpeedLevel);
        Assert.Contains("level 2 cube", screen);
    }
}
