/*
 * Code-built state machine whose states are sets of callbacks, kept in insertion order and looked
 * up by name. The owner drives it by calling Update and FixedUpdate, which run only the current
 * state's hooks. SetCurrentState runs the old state's exit, then the new state's enter, then
 * stamps the new state's start time. A state passed in as a ready object gets its added hook, and
 * every state's destroy hook runs when the machine is finalized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElreZo.StateMachine
{
    public class InlineFsm
    {
        public class State
        {
            public string Name;

            public Action<InlineFsm> OnAdded;

            public Action<InlineFsm> OnEnter;

            /// <summary>
            /// This method will be executed <b>every Frame</b> when the FSM is active and the current state is this
            /// </summary>
            public Action<InlineFsm> OnUpdate;

            /// <summary>
            /// This method will be executed <b>in every Physics Update</b> when the FSM is active and the current state is this
            /// </summary>
            public Action<InlineFsm> OnFixedUpdate;

            public Action<InlineFsm> OnExit;

            public Action<InlineFsm> OnDestroy;

            /// <summary>
            /// Set from Time.time only after OnEnter returns, so inside OnEnter this still holds
            /// the previous entry time, or 0 on first entry.
            /// </summary>
            internal float StartedAt { get; set; } = 0f;
            protected float TimeSinceStarted => Time.time - StartedAt;
        }

        private readonly LinkedList<State> _states = new LinkedList<State>();

        public State CurrentState { get; private set; }

        /// <summary>
        /// Runs when the garbage collector finalizes the machine, so callers do not control when
        /// the OnDestroy hooks fire.
        /// </summary>
        ~InlineFsm()
        {
            foreach (var state in _states)
            {
                state?.OnDestroy?.Invoke(this);
            }
        }


        /// <summary>
        /// This overload never invokes OnAdded, because the state it builds has none set.
        /// </summary>
        public State AddState(string name, Action<InlineFsm> onEnter = null, Action<InlineFsm> onUpdate = null, Action<InlineFsm> onFixedUpdate = null, Action<InlineFsm> onExit = null)
        {
            var state = new State()
            {
                Name = name,
                OnEnter = onEnter,
                OnUpdate = onUpdate,
                OnFixedUpdate = onFixedUpdate,
                OnExit = onExit
            };
            _states.AddLast(state);
            return state;
        }

        public State AddState(State state)
        {
            _states.AddLast(state);
            state?.OnAdded?.Invoke(this);
            return state;
        }

        public void SetCurrentState(string name, bool restartIfTheSame = false)
        {
            if (!restartIfTheSame)
            {
                // With restartIfTheSame false, asking for the current name does nothing. With
                // true, the state exits and re-enters itself.
                if (name == CurrentState?.Name)
                    return;
            }
            State state = null;
            // The loop does not stop at the first match, so if names repeat, the state added last
            // with that name wins.
            foreach (var s in _states)
            {
                if (s.Name == name)
                    state = s;
            }

            // An unknown name only logs a warning; the current state keeps running and gets no
            // exit call.
            if (state != null)
            {
                CurrentState?.OnExit?.Invoke(this);
                CurrentState = state;
                CurrentState?.OnEnter?.Invoke(this);
                if (CurrentState != null) CurrentState.StartedAt = Time.time;
            }
            else
            {
                Debug.LogWarning("State " + name + " not found");
            }
        }

        /// <summary>
        /// After this, Update and FixedUpdate do nothing until another state is set.
        /// </summary>
        public void UnsetState()
        {
            CurrentState?.OnExit?.Invoke(this);
            CurrentState = null;
        }

        public void Update()
        {
            CurrentState?.OnUpdate?.Invoke(this);
        }

        public void FixedUpdate()
        {
            CurrentState?.OnFixedUpdate?.Invoke(this);
        }
    }
}
