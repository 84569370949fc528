/*
 * Implements a pipe item that inherits its redirect behaviour from RedirectItem. It runs an FSM
 * with only an idle state and no transitions, and it saves and restores no data of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class PipeItem : RedirectItem
{
	[SerializeField] GameObject m_back;
    [SerializeField] FSM m_fsm = new FSM();

    protected override void Awake ()
    {
        base.Awake();

        m_fsm.Start(BuildFSM(), gameObject);
	}

    private FSM.State BuildFSM()
    {
        var fsm = m_fsm;
        var idle = new FSM.State() { name = StateNameIdle, fsm = fsm };

        return idle;
    }

    public override void ProcessEvent(Events eventId)
    {
        m_fsm.ProcessEvent(eventId);
    }

    public override bool IsIdle()
    {
        return StateNameIdle.Equals(m_fsm.CurrentStateName);
    }



    void Update ()
    {
        m_fsm.Update();
    }

    /// <summary>
    /// Returns an empty dictionary, so the pipe saves no data of its own and SetData accepts
    /// anything.
    /// </summary>
    public override Dictionary<string, object> GetData()
    {
        var data = new Dictionary<string, object>();
        return data;
    }

    public override void SetData(Dictionary<string, object> data)
    {
    }
}
