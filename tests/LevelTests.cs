using System.Collections.Generic;
using System.Linq;
using UnityEngine;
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

        // Tom hovers in the middle, where only the gates are left in his way; the gate comes
        // after level 1's blocks and the buffer. A block that jumps back on top is refilled.
        Dictionary<CubeHolder, float> heights = Round.Blocks.ToDictionary(b => b, b => b.transform.position.y);
        int refilled = 0;
        for (int i = 0; i < 40 && !screen.Contains("colour 1"); i++)
        {
            foreach (CubeHolder block in Round.Blocks)
            {
                if (block.transform.position.y > heights[block] && block.cubeObjList.Count > 0)
                {
                    refilled++;
                }
                heights[block] = block.transform.position.y;
                foreach (GameObject placed in block.cubeObjList.Where(o => o.GetComponent<NewLevel>() == null).ToList())
                {
                    block.RemovePrefab(placed);
                }
            }
            screen = Play.Run("wait 0.5");
        }
        Assert.Contains("state Game", screen);
        Assert.Contains("level 2  colour 1  speed -11", screen);
        Assert.True(refilled > 0);
    }
}
