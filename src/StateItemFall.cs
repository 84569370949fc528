using UnityEngine;

public class StateItemFall : StateBehaviour
{
    [SerializeField]
    private float m_time = 0.2f;

    protected override void OnEnter(FSM.State state)
    {
        MoveToCell(m_time);
    }
}
