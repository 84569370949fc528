using UnityEngine;

// An FSM state set up in the Inspector, on a child of an item's "FSMStates" object. The item's FSM runs it.
public class StateBehaviour : MonoBehaviour
{
    [SerializeField]
    private FSM.State m_state = new FSM.State();

    private BaseItem m_item;

    public FSM.State State
    {
        get
        {
            if (m_item == null)
            {
                m_item = GetComponentInParent<BaseItem>();
                m_state.onEnter += OnEnter;
            }
            return m_state;
        }
    }

    protected BaseItem Item { get { return m_item; } }

    protected virtual void OnEnter(FSM.State state)
    {
    }

    // Moves the item to the centre of its cell, then ends the state.
    protected void MoveToCell(float time)
    {
        LeanTween.moveLocal(m_item.gameObject, Vector3.zero, time).setOnComplete(Complete);
    }

    protected void Complete()
    {
        if (m_item)
        {
            m_item.ProcessEvent(Events.AnimationComplete);
        }
    }
}
