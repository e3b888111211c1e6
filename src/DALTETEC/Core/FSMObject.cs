using System;
using System.Collections.Generic;

namespace DALTETEC.Core
{
    /// <summary>
    /// A state machine kept as a field of its owner. It is a struct, so a field of it works without
    /// being constructed: the state table is made by the first AddState, and the owner handed to the
    /// callbacks is the object whose methods they are.
    /// Setting State runs the old state's exit and the new state's enter (setting the current state
    /// again does nothing); Update runs the current state's exec.
    /// </summary>
    public struct FSMObject<TOwner, TState> where TOwner : class
    {
        private class StateCallbacks
        {
            public Action<TOwner> Enter;
            public Action<TOwner> Exec;
            public Action<TOwner> Exit;
        }

        private Dictionary<TState, StateCallbacks> states;
        private TOwner owner;
        private TState state;
        private bool hasState;

        public TState State
        {
            get { return state; }
            set
            {
                if (hasState && EqualityComparer<TState>.Default.Equals(state, value))
                {
                    return;
                }

                StateCallbacks callbacks;
                if (hasState && states != null && states.TryGetValue(state, out callbacks) && callbacks.Exit != null)
                {
                    callbacks.Exit(owner);
                }

                state = value;
                hasState = true;

                if (states != null && states.TryGetValue(state, out callbacks) && callbacks.Enter != null)
                {
                    callbacks.Enter(owner);
                }
            }
        }

        /// <summary>
        /// Registers the callbacks of a state. lateExec is the state's late step, which no caller
        /// drives, so it is not kept.
        /// </summary>
        public void AddState(TState newState, Action<TOwner> enter, Action<TOwner> exec, Action<TOwner> lateExec, Action<TOwner> exit)
        {
            if (states == null)
            {
                states = new Dictionary<TState, StateCallbacks>();
            }
            if (owner == null)
            {
                owner = FindOwner(enter) ?? FindOwner(exec) ?? FindOwner(exit);
            }
            states[newState] = new StateCallbacks { Enter = enter, Exec = exec, Exit = exit };
        }

        public void Update()
        {
            StateCallbacks callbacks;
            if (hasState && states != null && states.TryGetValue(state, out callbacks) && callbacks.Exec != null)
            {
                callbacks.Exec(owner);
            }
        }

        private static TOwner FindOwner(Action<TOwner> callback)
        {
            return callback == null ? null : callback.Target as TOwner;
        }
    }
}
