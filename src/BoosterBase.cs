using UnityEngine;

// A booster of the level, on a child of LevelManager. A cancelable use is paid from the inventory; a use bought
// outright with coins is not.
public abstract class BoosterBase : MonoBehaviour
{
    [SerializeField]
    private PuzzleData.BoosterId m_boosterId = PuzzleData.BoosterId.Unknown;

    public PuzzleData.BoosterId BoosterId { get { return m_boosterId; } }
    public bool IsCancelable { get; set; }

    public virtual bool CanUseBooster()
    {
        return LevelManager.Instance.CurrentStateName == "PlayerMove" && IsBoosterAllowedForLevel();
    }

    public virtual bool IsBoosterAllowedForLevel()
    {
        return GameManager.Instance.IsBoosterAllowed(m_boosterId);
    }

    public abstract void UseBooster();

    // The booster's button in the level.
    public void OnClick()
    {
        if (CanUseBooster())
        {
            LevelManager.Instance.UseBooster(m_boosterId, true);
        }
    }

    protected void SpendIfCancelable()
    {
        if (IsCancelable)
        {
            Inventory.Instance.SpendBoosters(m_boosterId, 1);
        }
    }

    // The grid cell under the mouse, null outside the grid.
    protected static GridCell CellAtMouse()
    {
        LevelGrid grid = LevelManager.Instance.Grid;
        Vector3 point = LevelCameras.MainCamera.ScreenToWorldPoint(Input.mousePosition);
        Rect bounds = grid.GetBounds();
        return bounds.Contains(point) ? grid[(int)((point.x - bounds.x) / grid.CellSize), (int)((point.y - bounds.y) / grid.CellSize)] : null;
    }
}
