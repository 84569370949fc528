using System.Collections.Generic;
using UnityEngine;

// Undo: the level goes back to where it stood when the previous turn began.
public class UndoBooster : BoosterBase
{
    [SerializeField]
    private UndoEffect m_effect;

    private Dictionary<string, object> m_previousTurn;
    private Dictionary<string, object> m_currentTurn;

    private void Start()
    {
        EventManager.Connect(Events.LevelPlayerMove, OnPlayerMove);
        EventManager.Connect(Events.LevelReset, OnLevelReset);
    }

    private void OnDestroy()
    {
        EventManager.Disconnect(Events.LevelPlayerMove, OnPlayerMove);
        EventManager.Disconnect(Events.LevelReset, OnLevelReset);
    }

    private void OnPlayerMove()
    {
        if (m_currentTurn == null || (int)m_currentTurn["TurnIndex"] != LevelManager.Instance.TurnIndex)
        {
            m_previousTurn = m_currentTurn;
            m_currentTurn = LevelManager.Instance.SaveTurn();
        }
    }

    private void OnLevelReset()
    {
        m_previousTurn = m_currentTurn = null;
    }

    public override bool CanUseBooster()
    {
        return base.CanUseBooster() && m_previousTurn != null;
    }

    public override void UseBooster()
    {
        Dictionary<string, object> turn = m_previousTurn;
        OnLevelReset();
        LevelManager.Instance.RestoreTurn(turn);
        m_effect.Run();
        SpendIfCancelable();
    }
}
