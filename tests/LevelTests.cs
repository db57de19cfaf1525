using Xunit;

/// <summary>Job 4: blocks from the level tables scroll down, come back refilled, and gates raise the level.</summary>
public class LevelTests
{
    [Fact]
    public void TheFirstGateRaisesLevelSpeedAndColour()
    {
        Play.Start();
        string start = Play.StartRound();
        Assert.Contains("level 1  colour 0  speed -10", start);
        Assert.Contains("blocks: y ", start);

        string later = Play.Run("wait 10");
        Assert.Contains("state Game", later);
        Assert.Contains("level 2  colour 1  speed -11", later);
        Assert.Contains("level 2 cube", later);
    }
}
