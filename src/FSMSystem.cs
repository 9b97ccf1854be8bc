using System.Collections.Generic;

/// <summary>
/// A finite state machine. The first state added is the current one; it is entered on the first
/// Update unless a transition comes first.
/// </summary>
public class FSMSystem<TTransition, TState>
{
    string _name;
    Dictionary<TState, FSMState<TTransition, TState>> _states = new Dictionary<TState, FSMState<TTransition, TState>>();
    FSMState<TTransition, TState> _currentState;
    bool _hasEnteredFirstState;

    public FSMSystem(string name)
    {
        _name = name;
    }

    public TState CurrentStateID
    {
        get { return _currentState.ID; }
    }

    public TState PreviousStateID { get; private set; }

    public void AddState(FSMState<TTransition, TState> state)
    {
        _states[state.ID] = state;
        if (_currentState == null)
        {
            _currentState = state;
        }
    }

    /// <summary>
    /// Leaves the current state and enters the transition's target. A transition the current state
    /// lacks is ignored. The target is current before its DoBeforeEntering runs, so that handler
    /// may perform the next transition itself.
    /// </summary>
    public void PerformTransition(TTransition transition)
    {
        TState targetID;
        if (!_currentState.TryGetTarget(transition, out targetID))
        {
            AVDebug.Log(_name + ": " + _currentState.ID + " has no transition " + transition);
            return;
        }

        _hasEnteredFirstState = true;
        FSMState<TTransition, TState> previous = _currentState;
        if (previous.DoBeforeLeaving != null)
        {
            previous.DoBeforeLeaving();
            if (_currentState != previous)
            {
                // DoBeforeLeaving performed a transition of its own.
                return;
            }
        }

        PreviousStateID = previous.ID;
        _currentState = _states[targetID];
        if (_currentState.DoBeforeEntering != null)
        {
            _currentState.DoBeforeEntering();
        }
    }

    public void Update()
    {
        if (!_hasEnteredFirstState)
        {
            _hasEnteredFirstState = true;
            if (_currentState.DoBeforeEntering != null)
            {
                _currentState.DoBeforeEntering();
            }
        }
    }
}
