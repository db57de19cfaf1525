/*
 * Tests of CubeManager build blocks against small level tables set up by Fresh in place of the
 * shipped ones, then check which level and cube each CubeHolder gets. Rebuild makes a round's
 * blocks as a new round or a continue does and returns only the new holders. Build refills one
 * holder and reports the next level with the holder's level and cube, so repeated calls step
 * through the build order. Cell turns an object's local position back into the 10 by 10 grid cell
 * it was placed at. The last test calls ReleaseManager's private row reader through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Stats = CubeManager.LevelStats;

/// <summary>Job 4's rules: which level a block is built for, buffers, percentages, mirroring, ranges, positions.</summary>
public class CubeManagerTests
{
    static CubeManager cm => CubeManager.instance;

    /// <summary>A launch with the tables swapped for small ones: level-0 cube 1 is the gate, cube 2 coins.</summary>
    static void Fresh(params (int level, Stats stats)[] levels)
    {
        Play.Start();
        // Both tables are emptied so that only the levels given here, plus level 0, exist.
        cm.levelStatsDict.Clear();
        cm.levelCubesDict.Clear();
        foreach (var (level, stats) in levels)
        {
            cm.AddNewLevelStats(level, stats);
            // Each level gets one cube, id 1, holding pool object 7 at cell (1, 1).
            Cube(level, 1, 7, 1, 1);
        }
        Cube(0, 1, 0, 4.5f, 4.5f);
        Cube(0, 2, 2, 4, 7);
    }

    static void Cube(int level, int id, int obj, float x, float y, float x2 = 0, float y2 = 0, bool opposite = false)
    {
        cm.AddCubeStats(level, new CubeManager.CubeStats(id, new CubeManager.PresetStats(obj, x, y, x2, y2, opposite)));
    }

    /// <summary>A round's new blocks, as the game makes them on a new round or a continue.</summary>
    static CubeHolder[] Rebuild(bool isContinue = false)
    {
        // The holders that exist before the rebuild are recorded, so that Except can leave them
        // out of the result.
        CubeHolder[] old = cm.GetComponentsInChildren<CubeHolder>();
        cm.DestroyAllCubes();
        cm.InitCubeManager(isContinue);
        return cm.GetComponentsInChildren<CubeHolder>().Except(old).ToArray();
    }

    static string Build(CubeHolder h)
    {
        h.RemoveAll();
        cm.SetNextLevelCubeThreshold();
        cm.SetCubeElements(h);
        // Gives, for example, "2:0/1": next level 2, and the holder got level 0's cube 1, the
        // gate.
        return cm.nextLevel + ":" + h.cubeLevel + "/" + h.cubeID;
    }

    static (int x, int y) Cell(GameObject obj)
    {
        // The width of one cell: twice screenSize.x split into 10 columns.
        float box = GameManager.instance.screenSize.x * 2 / 10;
        Vector3 p = obj.transform.localPosition;
        // Dividing by the cell width and adding 5 turns a centred position into a column or row.
        // For example, a local x of -3 cells gives column 2.
        return ((int)System.Math.Round(p.x / box + 5), (int)System.Math.Round(p.y / box + 5));
    }

    [Fact]
    public void LevelsBeginAfterTheirBlocksAndBuffersAreNotCounted()
    {
        Fresh((1, new Stats(100, 0, 2, 2, 2, 10)), (2, new Stats(100, 0, 1, 1, 1, 11)));
        CubeHolder[] h = Rebuild();
        // Two blocks of level 1, then two buffer blocks of level 0, the last one the gate.
        Assert.Equal("1/1 1/1 0/2 0/1", string.Join(" ", h.Select(b => b.cubeLevel + "/" + b.cubeID)));

        // On screen (one frame each): the buffers are not counted, level 1 ends with its second block.
        foreach (int i in new[] { 2, 3, 0 })
        {
            h[i].transform.position = new Vector3(h[i].transform.position.x, 0, 0);
            Play.Run("wait 0.05");
            Assert.Equal(1, cm.currPlayerLevel);
        }
        // Level 1's second block reaching y 0 ends level 1.
        h[1].transform.position = new Vector3(h[1].transform.position.x, 0, 0);
        Play.Run("wait 0.05");
        Assert.Equal(2, cm.currPlayerLevel);
        // Calling CountThemLevels directly moves the level on once more, to 3.
        cm.CountThemLevels();
        Assert.Equal(3, cm.currPlayerLevel);

        // Level 3 has no row: it takes the last level's stats and the highest level's cubes.
        Assert.Equal("2:2/1 2:0/1 3:2/1 3:0/1", string.Join(" ", Enumerable.Range(0, 4).Select(_ => Build(h[0]))));
        Assert.Equal(2, cm.currNextLevelColor);
    }

    [Theory]
    [InlineData(100, 0, 2)]
    [InlineData(0, 100, 1)]
    public void PercentagesPickTheLevelOrAnEarlierOne(float current, float previous, int expected)
    {
        Fresh((1, new Stats(100, 0, 1, 1, 1, 10)), (2, new Stats(current, previous, 1, 1, 50, 11)));
        CubeHolder[] h = Rebuild();
        // The first two blocks are level 1 and a level-0 buffer, and level 2 is next.
        Assert.Equal("1 0 2", string.Join(" ", h.Take(2).Select(b => b.cubeLevel)) + " " + cm.nextLevel);
        // All twenty builds take the level the percentages pick: 100 current keeps level 2, and
        // 100 previous gives level 1.
        Assert.All(Enumerable.Range(0, 20), _ => Assert.Equal("2:" + expected + "/1", Build(h[0])));
    }

    [Fact]
    public void MirroredBlocksMoveAndSwapTheirPrefabsAndRangesStayInBounds()
    {
        Fresh((1, new Stats(100, 0, 1, 1, 500, 10)));
        // Columns mirror across the 10-column grid: x goes to 9 - x.
        Assert.All(Enumerable.Range(0, 10), x => Assert.Equal(9 - x, cm.oppositeXPosDic[x]));
        // Prefabs 23 and 24 are each other's mirror.
        Assert.Equal((24, 23), (cm.oppositeColPrefabDic[23], cm.oppositeColPrefabDic[24]));
        cm.levelCubesDict.Remove(1);
        // Level 1's cube 1 now holds three objects: prefab 23 marked opposite at (2, 3), object 7
        // fixed at (1, 1), and object 3 placed in a range from (2, 3) to (5, 4).
        Cube(1, 1, 23, 2, 3, 0, 0, true);
        Cube(1, 1, 7, 1, 1);
        Cube(1, 1, 3, 2, 3, 5, 4);
        CubeHolder h = Rebuild()[0];
        var mirrored = new HashSet<bool>();
        var cells = new HashSet<(int x, int y)>();
        for (int i = 0; i < 100; i++)
        {
            Build(h);
            GameObject laser = h.cubeObjList[0];
            // Mirroring is chosen per build. A mirrored laser sits in column 9 - 2 = 7.
            bool mirror = Cell(laser).x == 7;
            mirrored.Add(mirror);
            Assert.Equal((mirror ? 7 : 2, 3), Cell(laser));
            Assert.StartsWith(mirror ? "Lazer_Diagonal_Right" : "Lazer_Diagonal_Left", laser.name);
            Assert.Equal((1, 1), Cell(h.cubeObjList[1]));
            var c = Cell(h.cubeObjList[2]);
            Assert.True(c.x >= 2 && c.x <= 5 && c.y >= 3 && c.y <= 4, "range cell " + c);
            cells.Add(c);
        }
        // A hundred builds show both the plain and the mirrored laser, and all 4 × 2 = 8 cells of
        // the range.
        Assert.Equal(2, mirrored.Count);
        Assert.Equal(8, cells.Count);
    }

    [Theory]
    [InlineData(true, 3, 2)]
    [InlineData(false, 1, 0)]
    public void AContinueKeepsTheLevel(bool isContinue, int level, int colour)
    {
        Fresh((1, new Stats(100, 0, 1, 1, 5, 11)), (2, new Stats(100, 0, 1, 1, 5, 12)), (3, new Stats(100, 0, 1, 1, 5, 13)));
        // The level and colour are set as if a round had reached level 3.
        cm.currPlayerLevel = 3;
        cm.currColorLevel = 2;
        CubeHolder[] h = Rebuild(isContinue);
        // A continue keeps level 3 and colour 2. A new round goes back to level 1 and colour 0,
        // and the first block is built for that level.
        Assert.Equal((level, colour, level, level), (cm.currPlayerLevel, cm.currColorLevel, cm.nextLevel, h[0].cubeLevel));
        // Game speed follows the level kept: -11 at level 1, -13 at level 3.
        Assert.Equal(-10f - level, GameManager.instance.gameSpeed);
    }

    /// <summary>AddLevelManager reads only the shipped file, so rows go through its row reader.</summary>
    [Theory]
    [InlineData("47", true, 4f, 7f, 0f, 0f)]
    [InlineData("100", true, 4.5f, 4.5f, 0f, 0f)]
    [InlineData("123", true, 0f, 0f, 0f, 0f)]
    [InlineData("17-85", true, 1f, 7f, 8f, 5f)]
    [InlineData("1234", false, 0f, 0f, 0f, 0f)]
    [InlineData("5", false, 0f, 0f, 0f, 0f)]
    public void PositionsAreReadByTheirLength(string position, bool kept, float x, float y, float x2, float y2)
    {
        Play.Start();
        var rows = new Dictionary<int, ReleaseManager.LevelHolder>();
        LevelObject row = new LevelObject { LevelId = 2, CubeID = 3, ObjectID = 7, Position = position, Opposite = 1 };
        // The row reader is private, so it is called through reflection with the row, the table to
        // fill and the key 1.
        typeof(ReleaseManager).GetMethod("AddLevelObjectRow", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(ReleaseManager.instance, new object[] { row, rows, 1 });
        // A row is kept only if its position has a length the reader accepts. Here, positions of 1
        // and 4 characters are dropped.
        Assert.Equal(kept, rows.Count == 1);
        if (kept)
        {
            CubeManager.PresetStats p = rows[1].cubeStats.presetStats;
            // Opposite = 1 reads as true. "17-85" gives a range from (1, 7) to (8, 5), and "100"
            // gives the centre cell, 4.5.
            Assert.Equal((2, 3, 7, x, y, x2, y2, true), (rows[1].level, rows[1].cubeStats.cubeID, p.objectID, p.x, p.y, p.x2, p.y2, p.opposite));
        }
    }
}
