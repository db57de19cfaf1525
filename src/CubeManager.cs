using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Builds a round's blocks from the level tables. Each level is NumOfCubes blocks, followed by
/// BufferMin..BufferMax buffer blocks of level 0 whose last one carries the new-level gate. The
/// building side (nextLevel) runs ahead of the player's side (currPlayerLevel), which counts the
/// blocks as they come on screen.
/// </summary>
public class CubeManager : MonoSingleton<CubeManager>
{
    /// <summary>Enough blocks to cover the screen with one more waiting above it.</summary>
    private const int CUBES_PER_ROUND = 4;
    /// <summary>Pool ids of the two diagonal lasers, each the mirror image of the other.</summary>
    private const int LAZER_DIAGONAL_LEFT = 23;
    private const int LAZER_DIAGONAL_RIGHT = 24;

    public GameObject cubePrefab;

    /// <summary>The level on screen: raised once all of its blocks have come on screen.</summary>
    public int currPlayerLevel = 1;
    /// <summary>The colour level, raised by the gates (GameManager.SetNewLevel); 0 before the first gate.</summary>
    public int currColorLevel;
    public float currSpeedLevel;
    /// <summary>The level the next block is built for, and that level's colour.</summary>
    public int nextLevel = 1;
    public int currNextLevelColor;

    public Dictionary<int, LevelStats> levelStatsDict = new Dictionary<int, LevelStats>();
    /// <summary>Level id, then cube id, then the cube's placements.</summary>
    public Dictionary<int, Dictionary<int, List<PresetStats>>> levelCubesDict = new Dictionary<int, Dictionary<int, List<PresetStats>>>();
    /// <summary>Column x of the ten-column grid to its mirror column 9 - x.</summary>
    public Dictionary<int, int> oppositeXPosDic = new Dictionary<int, int>();
    /// <summary>Pool id to the pool id of its mirror image, for prefabs that are not symmetric.</summary>
    public Dictionary<int, int> oppositeColPrefabDic = new Dictionary<int, int>();

    private List<CubeHolder> cubeList = new List<CubeHolder>();
    private int cubesBuilt;
    private int buffersLeft = -1;
    private bool bufferCube;
    private bool gateCube;
    private int cubesSeen;

    public override void Init()
    {
        for (int x = 0; x < 10; x++)
        {
            oppositeXPosDic[x] = 9 - x;
        }
        oppositeColPrefabDic[LAZER_DIAGONAL_LEFT] = LAZER_DIAGONAL_RIGHT;
        oppositeColPrefabDic[LAZER_DIAGONAL_RIGHT] = LAZER_DIAGONAL_LEFT;
    }

    public void AddNewLevelStats(int level, LevelStats stats)
    {
        levelStatsDict[level] = stats;
    }

    public void AddCubeStats(int level, CubeStats cubeStats)
    {
        if (!levelCubesDict.ContainsKey(level))
        {
            levelCubesDict[level] = new Dictionary<int, List<PresetStats>>();
        }
        if (!levelCubesDict[level].ContainsKey(cubeStats.cubeID))
        {
            levelCubesDict[level][cubeStats.cubeID] = new List<PresetStats>();
        }
        levelCubesDict[level][cubeStats.cubeID].Add(cubeStats.presetStats);
    }

    /// <summary>
    /// Starts a round's blocks stacked from the top of the screen up. A new round starts at level 1
    /// before any colour; a continue starts again at the level on screen.
    /// </summary>
    public void InitCubeManager(bool isContinue = false)
    {
        if (!isContinue)
        {
            currPlayerLevel = 1;
            currColorLevel = 0;
        }
        nextLevel = currPlayerLevel;
        currNextLevelColor = currColorLevel;
        cubesBuilt = 0;
        buffersLeft = -1;
        cubesSeen = 0;
        // As in GameManager.SetNewLevel, levels from 12 on keep the speed of level 11.
        currSpeedLevel = -Stats(Mathf.Min(currPlayerLevel, 11)).levelSpeed;
        GameManager.instance.gameSpeed = currSpeedLevel;
        GameManager.instance.lastSpeed = currSpeedLevel;

        float cubeSize = GameManager.instance.screenSize.x * 2;
        for (int i = 0; i < CUBES_PER_ROUND; i++)
        {
            GameObject cube = (GameObject)Instantiate(cubePrefab, new Vector3(0, GameManager.instance.screenSize.y + cubeSize * (i + 0.5f), 0), Quaternion.identity);
            cube.transform.parent = transform;
            // Activating it runs CubeHolder.Awake, which fills the block.
            cube.SetActive(true);
            CubeHolder holder = cube.GetComponent<CubeHolder>();
            holder.isCubeActive = true;
            cubeList.Add(holder);
        }
    }

    public void DestroyAllCubes()
    {
        foreach (CubeHolder holder in cubeList)
        {
            holder.isCubeActive = false;
            holder.RemoveAll();
            Destroy(holder.gameObject);
        }
        cubeList.Clear();
    }

    /// <summary>
    /// Decides what the next block is: one of nextLevel's blocks, a buffer block (the last one the
    /// gate block), or the first block of the level after.
    /// </summary>
    public void SetNextLevelCubeThreshold()
    {
        bufferCube = false;
        gateCube = false;
        LevelStats stats = Stats(nextLevel);
        if (cubesBuilt < stats.numOfCubes)
        {
            cubesBuilt++;
            return;
        }
        if (buffersLeft < 0)
        {
            // At least one, since the last buffer block carries the gate.
            buffersLeft = Mathf.Max(1, Random.Range(stats.bufferMin, stats.bufferMax + 1));
        }
        if (buffersLeft > 0)
        {
            buffersLeft--;
            bufferCube = true;
            gateCube = buffersLeft == 0;
            return;
        }
        nextLevel++;
        // Colours cycle 1 to 5 as GameManager.SetNewLevel cycles currColorLevel.
        currNextLevelColor = currNextLevelColor % 5 + 1;
        cubesBuilt = 1;
        buffersLeft = -1;
    }

    /// <summary>
    /// Fills a block with a cube: a level-0 cube for a buffer block, else a cube of nextLevel or,
    /// by the level's PreviousLevelsPercentage, of an earlier level. Half of the blocks are
    /// mirrored, which moves the placements marked Opposite to the mirror column.
    /// </summary>
    public void SetCubeElements(CubeHolder holder)
    {
        int level = bufferCube ? 0 : PickCubeLevel();
        Dictionary<int, List<PresetStats>> cubes = levelCubesDict[level];
        List<int> ids = cubes.Keys.Where(id => level != 0 || HasGate(cubes[id]) == gateCube).ToList();
        if (ids.Count == 0)
        {
            ids = cubes.Keys.ToList();
        }
        holder.cubeLevel = level;
        holder.cubeID = ids[Random.Range(0, ids.Count)];
        bool mirror = Random.Range(0, 2) == 1;
        foreach (PresetStats preset in cubes[holder.cubeID])
        {
            bool opposite = mirror && preset.opposite;
            // A range has a second point; a single cell has none.
            if (preset.x2 != 0 || preset.y2 != 0)
            {
                holder.AddPrefab(preset.objectID, preset.y, preset.y2, preset.x, preset.x2, opposite);
            }
            else
            {
                holder.AddPrefab(preset.objectID, preset.y, preset.x, opposite);
            }
        }
        holder.ArrangePowerupsAndCollectibles();
    }

    /// <summary>Puts a block that left the bottom back on top of the highest block.</summary>
    public void PositionCubeOnTop(GameObject cube)
    {
        float cubeSize = GameManager.instance.screenSize.x * 2;
        float top = GameManager.instance.screenSize.y - cubeSize / 2;
        foreach (CubeHolder holder in cubeList)
        {
            if (holder.gameObject != cube && holder.transform.position.y > top)
            {
                top = holder.transform.position.y;
            }
        }
        cube.transform.position = new Vector3(cube.transform.position.x, top + cubeSize, cube.transform.position.z);
    }

    /// <summary>
    /// Counts the level's blocks as they come on screen (buffer blocks are not counted). Once the
    /// last one is on screen the level is raised, so that the gate that follows it finds the new
    /// level for its speed.
    /// </summary>
    public void CountThemLevels()
    {
        cubesSeen++;
        if (cubesSeen >= Stats(currPlayerLevel).numOfCubes)
        {
            cubesSeen = 0;
            currPlayerLevel++;
        }
    }

    /// <summary>Picks the power-ups again (odds by the fuel now) in the blocks not yet on screen.</summary>
    public void RearrangeCollectibles()
    {
        foreach (CubeHolder holder in cubeList)
        {
            if (!holder.isCubeInScreen)
            {
                holder.ArrangePowerupsAndCollectibles();
            }
        }
    }

    /// <summary>The stats of a level, or of the table's last level past its end.</summary>
    private LevelStats Stats(int level)
    {
        return levelStatsDict.ContainsKey(level) ? levelStatsDict[level] : levelStatsDict[levelStatsDict.Keys.Max()];
    }

    /// <summary>The highest level at most this one that has cubes.</summary>
    private int CubeLevel(int level)
    {
        return levelCubesDict.Keys.Where(l => l > 0 && l <= level).DefaultIfEmpty(levelCubesDict.Keys.Max()).Max();
    }

    private int PickCubeLevel()
    {
        LevelStats stats = Stats(nextLevel);
        float total = stats.currentLevelPercentage + stats.previousLevelsPercentage;
        if (nextLevel > 1 && total > 0 && Random.Range(0f, total) >= stats.currentLevelPercentage)
        {
            return CubeLevel(Random.Range(1, nextLevel));
        }
        return CubeLevel(nextLevel);
    }

    /// <summary>Whether a cube holds a new-level gate (not a bonus gate).</summary>
    private bool HasGate(List<PresetStats> cube)
    {
        return cube.Exists(p =>
        {
            NewLevel gate = ObjectPool.instance.startupPools[p.objectID].prefab.GetComponent<NewLevel>();
            return gate != null && !gate.bonusLevel;
        });
    }

    /// <summary>A Level row (see Level).</summary>
    public class LevelStats
    {
        public float currentLevelPercentage;
        public float previousLevelsPercentage;
        public int bufferMin;
        public int bufferMax;
        public int numOfCubes;
        public float levelSpeed;

        public LevelStats(float currentLevelPercentage, float previousLevelsPercentage, int bufferMin, int bufferMax, int numOfCubes, float levelSpeed)
        {
            this.currentLevelPercentage = currentLevelPercentage;
            this.previousLevelsPercentage = previousLevelsPercentage;
            this.bufferMin = bufferMin;
            this.bufferMax = bufferMax;
            this.numOfCubes = numOfCubes;
            this.levelSpeed = levelSpeed;
        }
    }

    /// <summary>One placement of a cube.</summary>
    public class CubeStats
    {
        public int cubeID;
        public PresetStats presetStats;

        public CubeStats(int cubeID, PresetStats presetStats)
        {
            this.cubeID = cubeID;
            this.presetStats = presetStats;
        }
    }

    /// <summary>
    /// A pool prefab at cell (x, y), or anywhere in the cells from (x, y) to (x2, y2); opposite
    /// lets a mirrored block move it to the mirror column.
    /// </summary>
    public class PresetStats
    {
        public int objectID;
        public float x;
        public float y;
        public float x2;
        public float y2;
        public bool opposite;

        public PresetStats(int objectID, float x, float y, float x2, float y2, bool opposite)
        {
            this.objectID = objectID;
            this.x = x;
            this.y = y;
            this.x2 = x2;
            this.y2 = y2;
            this.opposite = opposite;
        }
    }
}
