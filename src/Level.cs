/// <summary>
/// A row of the Level table: the share of the level's own cubes against earlier levels' cubes, the
/// number of level-0 buffer blocks after it, its number of blocks and its speed.
/// </summary>
public class Level
{
    public int Id;
    public float CurrentLevelPercentage;
    public float PreviousLevelsPercentage;
    public int BufferMin;
    public int BufferMax;
    public int NumOfCubes;
    public float Speed;
}
