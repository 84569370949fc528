using System;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.StandIn;

// The level files of data/levels/<branch>/ turned into LevelData prefabs for GameManager's branches.
public static class LevelFiles
{
    public static List<LevelData> LoadBranch(string branchFolder)
    {
        List<LevelData> levels = new List<LevelData>();
        string[] files = Directory.GetFiles(Path.Combine(Application.dataPath, "levels", branchFolder), "*.json");
        Array.Sort(files, StringComparer.Ordinal);
        foreach (string file in files)
        {
            string json = File.ReadAllText(file);
            Dictionary<string, object> info = (Dictionary<string, object>)JsonReader.Deserialize<Dictionary<string, object>>(json)["LevelData"];
            GameObject go = Engine.Prefab((string)info["Name"]);
            go.tag = "LevelData";
            LevelData level = go.AddComponent<LevelData>();
            level.m_type = (LevelData.LevelType)Enum.Parse(typeof(LevelData.LevelType), (string)info["m_type"]);
            SceneBuilder.Set(level, "m_isGate", info.ContainsKey("m_isGate") && (bool)info["m_isGate"]);
            SceneBuilder.Set(level, "m_json", json);
            if (info.ContainsKey("m_tutorial"))
            {
                level.m_tutorial = Engine.Prefab("Tutorial" + info["m_tutorial"]);
                SceneBuilder.Set(level.m_tutorial.AddComponent<Tutorial>(), "m_boosterId", Enum.Parse(typeof(PuzzleData.BoosterId), (string)info["m_tutorial"]));
            }
            levels.Add(level);
        }
        return levels;
    }
}
