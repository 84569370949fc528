using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

// On the level object tagged "LevelData"; its name is the level-data name. Its file holds one data
// dictionary per component data key (IDictionarySerializable.GetDataKey).
public class LevelData : MonoBehaviour
{
    public enum LevelType
    {
        Score,
        Mirror,
        Treasurebox,
        Brooch,
        Classic = Score
    }

    public LevelType m_type;
    public GameObject m_tutorial;
    [SerializeField]
    private bool m_isGate;
    [SerializeField]
    private string m_json;

    private Dictionary<string, object> m_data;
    private LevelManager.LevelParams m_params;

    public string Name { get { return name; } }
    public bool IsGate { get { return m_isGate; } }

    public LevelManager.LevelParams Params
    {
        get
        {
            if (m_params == null)
            {
                m_params = JsonReader.CoerceType<LevelManager.LevelParams>(GetData("LevelManager")) ?? new LevelManager.LevelParams();
            }
            return m_params;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public Dictionary<string, object> GetData(string dataKey)
    {
        if (m_data == null)
        {
            m_data = JsonReader.Deserialize<Dictionary<string, object>>(m_json);
        }
        object data;
        m_data.TryGetValue(dataKey, out data);
        return data as Dictionary<string, object>;
    }
}
