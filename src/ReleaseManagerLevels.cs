using System.Collections.Generic;

public partial class ReleaseManager
{
    /// <summary>
    /// Hands the placement rows, in table order, to CubeManager, which groups them by level and cube.
    /// </summary>
    void AddLevels(Dictionary<int, LevelHolder> levelHolderDic)
    {
        foreach (LevelHolder holder in levelHolderDic.Values)
        {
            MonoSingleton<CubeManager>.instance.AddCubeStats(holder.level, holder.cubeStats);
        }
    }
}
