using UnityEngine;

public class Tutorial : MonoBehaviour
{
    [SerializeField]
    private PuzzleData.BoosterId m_boosterId = PuzzleData.BoosterId.Unknown;

    public PuzzleData.BoosterId BoosterId { get { return m_boosterId; } }
}
