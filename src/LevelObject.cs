/// <summary>
/// A row of the LevelObject table: one pool prefab (ObjectID) placed in cube CubeID of level
/// LevelId. Position is "xy" (one cell), "100" (the block's centre) or "xy-xy" (any cell in the
/// range); Opposite 1 lets a mirrored block move it to the mirror column.
/// </summary>
public class LevelObject
{
    public int LevelId;
    public int CubeID;
    public int ObjectID;
    public string Position;
    public int Opposite;
}
