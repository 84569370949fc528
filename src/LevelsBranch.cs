using System;
using System.Collections.Generic;
using UnityEngine;

// A branch of levels of GameManager (0: main, 1: treasure hunt).
[Serializable]
public class LevelsBranch
{
    [SerializeField]
    private string m_dataKey;
    [SerializeField]
    private bool m_isMain;
    [SerializeField]
    private List<LevelData> m_levels = new List<LevelData>();

    public string DataKey { get { return m_dataKey; } }
    public bool IsMain { get { return m_isMain; } }
    public List<LevelData> Levels { get { return m_levels; } }
    public int LevelsCount { get { return m_levels.Count; } }
    public int CurrentLevelIndex { get; private set; }
    public int LastPlayedLevelIndex { get; private set; }
    public string CurrentLevelDataName { get { return GetLevelDataNameByLevelIndex(CurrentLevelIndex); } }

    public void Init()
    {
        LastPlayedLevelIndex = Mathf.Clamp(GameProgress.Instance.GetLastPlayedLevel(m_dataKey), 0, Mathf.Max(0, m_levels.Count - 1));
        CurrentLevelIndex = LastPlayedLevelIndex;
    }

    public void SetCurrentLevelIndex(int index)
    {
        CurrentLevelIndex = index;
    }

    public void SetLastPlayedLevelIndex(int index)
    {
        LastPlayedLevelIndex = index;
        GameProgress.Instance.SetLastPlayedLevel(m_dataKey, index, GetLevelDataNameByLevelIndex(index));
    }

    public string GetLevelDataNameByLevelIndex(int levelIndex)
    {
        return m_levels[levelIndex].Name;
    }

    public int GetLevelIndexByLevelDataName(string levelDataName)
    {
        return m_levels.FindIndex(x => x.Name == levelDataName);
    }

    public bool IsLastLevel(int levelIndex)
    {
        return levelIndex == m_levels.Count - 1;
    }

    public bool IsLevelHasTutorial(int levelIndex)
    {
        return m_levels[levelIndex].m_tutorial != null;
    }

    public bool IsHeroChallengeLevel(int levelIndex)
    {
        return GetLevelParams(levelIndex).m_starLimitHero > 0;
    }

    public int GetCurrentEpisodeIndex()
    {
        return GetEpisodeIndexByLevelIndex(CurrentLevelIndex);
    }

    // A gate level closes its episode: the episode of a level is the number of gates before it.
    public int GetEpisodeIndexByLevelIndex(int levelIndex)
    {
        int episode = 0;
        for (int i = 0; i < levelIndex && i < m_levels.Count; i++)
        {
            if (m_levels[i].IsGate)
            {
                episode++;
            }
        }
        return episode;
    }

    public LevelManager.LevelParams GetLevelParams(int levelIndex)
    {
        return m_levels[levelIndex].Params;
    }
}
