using System.Collections.Generic;

// The level files of data/levels/<branch>/ turned into LevelData prefabs for GameManager's branches.
public static class LevelFiles
{
    public static List<LevelData> LoadBranch(string branchFolder)
    {
        return new List<LevelData>();
    }
}
