/*
 * Keeps a table of states by name and stores each transition on its source state's own table,
 * keyed by the transition name, so finding a transition starts from curState. Adding a state or
 * transition whose name is already used replaces the earlier one without error.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 简单状态机：状态按名字登记，转换挂在起始状态上
/// </summary>
public class FSM
{
    public class FSMState
    {
        internal string name;
        internal Action onEnter;
        internal Action onExit;
        internal Dictionary<string, FSMTranslation> translations = new Dictionary<string, FSMTranslation>();

        public FSMState(string name, Action onEnter, Action onExit)
        {
            this.name = name;
            this.onEnter = onEnter;
            this.onExit = onExit;
        }
    }

    public class FSMTranslation
    {
        internal FSMState fromState;
        internal string name;
        internal FSMState toState;
        internal Action callfunc;

        public FSMTranslation(FSMState fromState, string name, FSMState toState, Action callfunc)
        {
            this.fromState = fromState;
            this.name = name;
            this.toState = toState;
            this.callfunc = callfunc;
        }
    }

    public FSMState curState;

    private Dictionary<string, FSMState> _states = new Dictionary<string, FSMState>();

    public void AddState(FSMState state)
    {
        _states[state.name] = state;
    }

    public void AddTranslation(FSMTranslation translation)
    {
        // Nothing here checks that fromState or toState were registered with AddState.
        translation.fromState.translations[translation.name] = translation;
    }
}
