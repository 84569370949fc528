using UnityEngine;

public abstract class BoosterBase : MonoBehaviour
{
    [SerializeField]
    private PuzzleData.BoosterId m_boosterId = PuzzleData.BoosterId.Unknown;

    public PuzzleData.BoosterId BoosterId { get { return m_boosterId; } }
    public bool IsCancelable { get; set; }

    public abstract bool CanUseBooster();
    public abstract bool IsBoosterAllowedForLevel();
    public abstract void UseBooster();
}
