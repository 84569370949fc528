// Midas touch: the next tap on a gem of the grid turns it to gold (SimpleItem's MidasTouch state: it scores as a
// pair and goes); a tap elsewhere cancels.
public class MidasTouchBooster : BoosterBase
{
    private bool m_isActivated;

    public override void UseBooster()
    {
        if (!m_isActivated)
        {
            m_isActivated = true;
            LevelManager.Instance.AddToWaitList(this);
        }
    }

    private void Update()
    {
        if (m_isActivated && UnityEngine.Input.GetMouseButtonUp(0))
        {
            m_isActivated = false;
            GridCell cell = CellAtMouse();
            SimpleItem item = cell != null ? cell.GetCellItem<SimpleItem>() : null;
            if (item != null && item.IsIdle())
            {
                item.ProcessEvent(Events.MidasTouchItem);
                SpendIfCancelable();
            }
            LevelManager.Instance.RemoveFromWaitList(this);
        }
    }
}
