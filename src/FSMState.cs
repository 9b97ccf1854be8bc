using System;
using System.Collections.Generic;

/// <summary>
/// One state of an FSMSystem: its id, the transitions it allows and what runs on entering and
/// leaving it.
/// </summary>
public class FSMState<TTransition, TState>
{
    public Action DoBeforeEntering;
    public Action DoBeforeLeaving;

    Dictionary<TTransition, TState> _transitions = new Dictionary<TTransition, TState>();

    public FSMState(TState id)
    {
        ID = id;
    }

    public TState ID { get; private set; }

    public void AddTransition(TTransition transition, TState target)
    {
        _transitions[transition] = target;
    }

    /// <summary>
    /// False when this state has no such transition.
    /// </summary>
    public bool TryGetTarget(TTransition transition, out TState target)
    {
        return _transitions.TryGetValue(transition, out target);
    }
}
