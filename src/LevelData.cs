using UnityEngine;

// On the level object tagged "LevelData"; its name is the level-data name.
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

    public string Name { get { return name; } }
    public bool IsGate { get { return m_isGate; } }
}
