/*
 * Runs a small state machine whose states carry enter, exit and update callbacks and a list of
 * transitions. Start enters the first state; each Update runs the current state's onUpdate and
 * then takes at most one transition whose condition holds, while ProcessEvent does the same with
 * transitions that accept an event id. Transitions on the shared AnyState are always tried before
 * those of the current state, and the first match in list order wins.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class FSM
{

    [Serializable]
    public class State
    {
        public string name;
        public object data;

        [NonSerialized]
        public FSM fsm;

        /// <summary>
        /// Callbacks default to no-ops so they can be invoked without null checks.
        /// </summary>
        public Action<State> onEnter = s => { };
        public Action<State> onExit = s => { };
        public Action<State> onUpdate = s => { };

        public List<Transition> transitions = new List<Transition>();

        public State AddTransition(Transition newTrans)
        {
            transitions.Add(newTrans);
            return this;
        }

    }

    [Serializable]
    public class Transition
    {
        /// <summary>
        /// Both tests default to false, so a transition only fires through the test that is
        /// replaced.
        /// </summary>
        public Func<State, State, bool> condition = (f, t) => false;

        public Func<Events, bool> processEvent = (eventId) => false;

        [NonSerialized]
        public State to;
    }

    [SerializeField]
    private bool logEnterEnabled;
    [SerializeField]
    private bool logExitEnabled;
    [SerializeField]
    private bool trackStateHistory;

    [SerializeField]
    private string curStateName;

    public string CurrentStateName
    {
        get { return currentState != null ? currentState.name : string.Empty; }
    }

    public bool IsCurrent(State state)
    {
        return state == currentState;
    }

    /// <summary>
    /// The placeholder starting state has no-op callbacks, so the onExit called by the first
    /// SetCurrentState does nothing.
    /// </summary>
    State currentState = new State { name = "Null" };
    State anyState = new State { name = "AnyState" };

    public State AnyState
    {
        get { return anyState; }
    }

    GameObject ownerGameObject;

    List<string> stateHistory = new List<string>();

    public void Start(State startState, GameObject owner)
    {
        ownerGameObject = owner;

        SetCurrentState(startState);
    }

    /// <summary>
    /// The target is not compared with the current state, so a transition back to the same state
    /// runs its onExit and onEnter again.
    /// </summary>
    void SetCurrentState(State newCurrentState)
    {
        if (currentState != null)
        {
            currentState.onExit(currentState);
        }

        currentState = newCurrentState;

        if (trackStateHistory)
        {
            stateHistory.Add(currentState.name);
        }

        if (currentState != null)
        {
            currentState.onEnter(currentState);
        }
    }

    public void Update()
    {
        if (currentState != null)
        {
            // onUpdate runs for the state that was current before any transition this frame.
            currentState.onUpdate(currentState);

            bool anyStateTransitionFound = false;
            for (int i = 0; i < anyState.transitions.Count; ++i)
            {
                if (anyState.transitions[i].condition(currentState, anyState.transitions[i].to))
                {
                    SetCurrentState(anyState.transitions[i].to);
                    anyStateTransitionFound = true;
                    break;
                }
            }

            if (!anyStateTransitionFound)
            {
                for (int i = 0; i < currentState.transitions.Count; ++i)
                {
                    if (currentState.transitions[i].condition(currentState, currentState.transitions[i].to))
                    {
                        SetCurrentState(currentState.transitions[i].to);
                        break;
                    }
                }
            }

            // Mirrors the name into a serialized field after any transition, so it shows the state
            // reached this frame.
            curStateName = currentState.name;
        }
    }

    public void ProcessEvent(Events eventId)
    {
        // AnyState transitions are tried even when there is no current state.
        bool anyStateTransitionFound = false;
        for (int i = 0; i < anyState.transitions.Count; ++i)
        {
            if (anyState.transitions[i].processEvent(eventId))
            {
                SetCurrentState(anyState.transitions[i].to);
                anyStateTransitionFound = true;
                break;
            }
        }

        if (!anyStateTransitionFound && currentState != null)
        {
            for (int i = 0; i < currentState.transitions.Count; ++i)
            {
                if (currentState.transitions[i].processEvent(eventId))
                {
                    SetCurrentState(currentState.transitions[i].to);
                    break;
                }
            }
        }
    }
}
