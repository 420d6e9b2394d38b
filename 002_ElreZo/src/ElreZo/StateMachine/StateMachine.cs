/*
 * Runs a finite state machine whose states are keyed by name. AddState registers each state
 * together with a StateCallbacks container, and SetCurrentState performs transitions. A transition
 * exits the current state and gives its finished and completed callbacks an interrupted result. It
 * then notifies the IStateChangeNotifier, stamps the new state's start time, enters it with the
 * DataBundle and fires its started callbacks. After that, a completion result from the new state
 * goes to OnStateCompleted, and otherwise optional animation options go out through
 * playAnimationFunc. The Perform methods forward engine calls to the current state, while the
 * state named _Global is entered on registration and driven through ProcessGlobalState.
 */
using System;
using System.Collections.Generic;
using ElreZo.Util;
using UnityEngine;

namespace ElreZo.StateMachine
{
    public class StateMachine
    {
        private const string ANIM_BASE_LAYER = "Base";

        /// <summary>
        /// Default for restartIfIsTheSameState: asking for the state that is already current does
        /// not exit and re-enter it.
        /// </summary>
        private const bool DEFAULT_RESTART_ANIMATION_ACTION = false;
        private const string     GLOBAL_STATE_NAME          = "_Global";

        public string                      name;
        public bool                        executeGlobalStates = false;
        /// <summary>
        /// Receives every animation request from PlayAnim. When it is null, requests are dropped
        /// silently.
        /// </summary>
        public Action<AnimationPlayOptions> playAnimationFunc;

        public  HashDictionary props;
        private int            ANIMATOR_BASE_LAYER;

        [Obsolete]
        public Func<Type, Component> GetComponent;

        /// <summary>
        /// Both maps are keyed by IState.Name(), and AddState fills them together.
        /// </summary>
        public Dictionary<string, IState>       machineStates   = new Dictionary<string, IState>();
        public Dictionary<string, StateCallbacks> stateCallbacks = new Dictionary<string, StateCallbacks>();
        private readonly IStateChangeNotifier         _stateChangeNotifier;

        /// <summary>
        /// Assigned only when a transition actually leaves a state; UnsetCurrentState leaves it
        /// untouched.
        /// </summary>
        public IState      previousState;
        public IState      currentState;
        public bool debugMode;
        /// <summary>
        /// Toggled by Stop and Resume and reported by IsActive. SetCurrentState and the Perform
        /// methods here do not consult it.
        /// </summary>
        private bool       _active = true;

        public StateMachine(bool debugMode = false, IStateChangeNotifier stateChangeNotifier = null)
        {
            // LayerMask.NameToLayer returns -1 when no layer named Base is defined.
            ANIMATOR_BASE_LAYER = LayerMask.NameToLayer(ANIM_BASE_LAYER);
            this.debugMode = debugMode;
            _stateChangeNotifier = stateChangeNotifier;
            props = new HashDictionary();
        }

        /// <summary>
        /// Registration is by name and happens once: a second state with an existing name is not
        /// added, and the registered instance is returned instead, so callers should keep the
        /// return value.
        /// </summary>
        public IState AddState(IState newState)
        {
            if (StateExist(newState.Name()))
            {
                return GetState(newState.Name());
            }

            machineStates.Add(newState.Name(), newState);
            
            // A container already present in the public stateCallbacks map is kept, and the method
            // returns before the global check, so such a _Global state is not entered here.
            if (StateHasCallbacksContainer(newState.Name()))
            {
                return newState;
            }

            var callbacks = new StateCallbacks {name = newState.Name()};
            stateCallbacks.Add(newState.Name(), callbacks);

            if (!IsGlobalState(newState.Name()))
            {
                return newState;
            }

            // Only the state named _Global is entered at registration, with a fresh bundle; other
            // states wait for SetCurrentState.
            newState.PerformEnter(DataBundle.Create());
            return newState;
        }

        private bool StateHasCallbacksContainer(string stateName)
        {
            return stateCallbacks.ContainsKey(stateName);
        }

        public bool StateExist(string _stateName)
        {
            return machineStates.ContainsKey(_stateName);
        }

        public IState GetGlobalState()
        {
            return GetState(GLOBAL_STATE_NAME);
        }

        public IState GetState(string stateName)
        {
            // TryGetValue leaves state null for an unknown name, which SetCurrentState turns into
            // a StateNotFoundException.
            machineStates.TryGetValue(stateName, out var state);
            return state;
        }

        private static bool IsGlobalState(string stateName)
        {
            // string.Equals is ordinal and case-sensitive, so a state named _global is not treated
            // as global.
            return stateName.Equals(GLOBAL_STATE_NAME);
        }

        public bool IsActive()
        { return _active; }
        public void Stop()
        { _active = false; }
        public void Resume()
        { _active = true; }

        public void PlayAnim(string animationName)
        {
            PlayAnim(AnimationPlayOptions.CreateNormal(animationName));
        }

        public void PlayAnim(AnimationPlayOptions animationOptions)
        {
            playAnimationFunc?.Invoke(animationOptions);
        }

        /// <summary>
        /// Exits the state without setting previousState, firing callbacks or calling the notifier.
        /// </summary>
        public void UnsetCurrentState()
        {
            currentState?.PerformExit();

            currentState = null;
        }

        /// <summary>
        /// These overloads fill in defaults: a missing bundle becomes DataBundle.Create(), a
        /// missing animation becomes CreateWithoutClip(), and an animation name becomes
        /// CreateNormal options.
        /// </summary>
        public IState SetCurrentState(string stateName)
        {
            var defaultBundleData = DataBundle.Create();
            return SetCurrentState(stateName, AnimationPlayOptions.CreateWithoutClip(), defaultBundleData);
        }

        public IState SetCurrentState(string stateName, DataBundle bundle)
        {
            return SetCurrentState(stateName, AnimationPlayOptions.CreateWithoutClip(), bundle);
        }

        public IState SetCurrentState(string stateName, string stateAnim)
        {
            var defaultBundleData = DataBundle.Create();
            return SetCurrentState(stateName, AnimationPlayOptions.CreateNormal(stateAnim), defaultBundleData);
        }

        public IState SetCurrentState(string stateName, string stateAnim, DataBundle bundle)
        {
            return SetCurrentState(stateName, AnimationPlayOptions.CreateNormal(stateAnim), bundle);
        }

        public IState SetCurrentState(string stateName, string stateAnim, bool restartIfIsTheSameState)
        {
            var defaultBundleData = DataBundle.Create();
            return SetCurrentState(stateName, AnimationPlayOptions.CreateNormal(stateAnim), defaultBundleData, restartIfIsTheSameState);
        }

        public IState SetCurrentState(string stateName, AnimationPlayOptions animationOptions)
        {
            var defaultBundleData = DataBundle.Create();
            return SetCurrentState(stateName, animationOptions, defaultBundleData);
        }

        public IState SetCurrentState(string stateName, AnimationPlayOptions animationOptions, DataBundle bundle, bool restartIfIsTheSameState = DEFAULT_RESTART_ANIMATION_ACTION)
        {
            var newState = GetState(stateName);

            if (newState == null)
            {
                // The message data carries the requested name, the current state's name (or an
                // empty string) and this machine's name.
                throw new StateNotFoundException(stateName, currentState != null ? currentState.Name() : string.Empty, name);
            }

            var containsCurrentState = AnyStateAreSet();
            // Example: with A current, requesting A without restart skips the whole exit and enter
            // block, but the completion check and animation below still run.
            if (!containsCurrentState || !currentState.Equals(newState) || restartIfIsTheSameState)
            {
                if (containsCurrentState)
                {
                    // previousState is only updated when a state is actually left, so it keeps its
                    // old value when there was no current state. It is the state current once the
                    // exit has run, as the callbacks below read it (an exit may change state).
                    currentState.PerformExit();
                    previousState = currentState;

                    var  currentStateCallbacks = GetStateCallbacks(currentState.Name());
                    var result                 = StateExitResult.CreateInterruptedResult();

                    // When a transition leaves a state, both onFinished and onCompleted receive an
                    // interrupted result.
                    currentStateCallbacks.onFinished?.Invoke(result);

                    // The name check skips the container that GetStateCallbacks builds on the fly
                    // for a name with no registered callbacks.
                    if (currentStateCallbacks.name != State.UNKNOWN_STATE_NAME &&
                        currentStateCallbacks.onCompleted != null)
                    {
                        currentStateCallbacks.onCompleted(StateExitResult.CreateInterruptedResult());
                    }
                }

                // currentState still refers to the state being left, or to whatever its exit
                // switched to; it is empty when nothing was current.
                var currentStateName = currentState != null ? currentState.Name() : string.Empty;
            
                _stateChangeNotifier?.OnBeforeStateChange(currentStateName, newState.Name());
                
                // Assigned before StartTime and PerformEnter, so the entering state is already
                // current and sees its own start time during entry.
                currentState = newState;
                currentState.StartTime(Time.time);

                currentState.PerformEnter(bundle);
                if (debugMode)
                {
                    // The FROM name comes from previousState, which is stale when this transition
                    // started with no current state.
                    Debug.Log("<color=\"#54edfc\">[DEBUG]</color> " + "StateMachine Name: <color=\"#bf00ff\">" + name + "</color> " + "FROM state: <color=\"#f7bc3d\">" + (previousState != null ? previousState.Name() : string.Empty) + "</color> " + "to state: <color=\"#46b946\">" + currentState.Name() + "</color>, time: " + Time.time);
                    Debug.Log(new System.Diagnostics.StackTrace().ToString());
                }

                // currentState is read again because PerformEnter may itself have switched state.
                // The started callbacks then belong to whichever state is current.
                if (AnyStateAreSet())
                {
                    var  currentStateCallbacks = GetStateCallbacks(currentState.Name());
                    
                    if (currentStateCallbacks.name != State.UNKNOWN_STATE_NAME &&
                        currentStateCallbacks.onStarted != null)
                    {
                        currentStateCallbacks.onStarted.Invoke();
                    }
                }
            }

            // A completed state returns early, so its animation options are never played.
            if (AnyStateAreSet() && IsStateCompleted(newState))
            {
                var exitResult = newState.GetCompletionResult();
                OnStateCompleted(exitResult);

                return newState;
            }

            // This runs even when the requested state was already current and no transition
            // happened.
            if (!animationOptions.IsEmpty())
            {
                PlayAnim(animationOptions);
            }

            return newState;
        }

        public bool AnyStateAreSet()
        {
            return currentState != null;
        }

        public bool IsStateCompleted(IState state)
        {
            // The answer comes from currentState, not from the state argument; any non-null
            // completion result counts as completed. It needs a current state.
            return currentState.GetCompletionResult() != null; // is completed
        }

        public StateCallbacks GetStateCallbacks(string stateName)
        {
            // The fallback container is not stored, so callbacks added for a name not yet passed
            // to AddState are discarded.
            return stateCallbacks.TryGetValue(stateName, out var state) ? state : new StateCallbacks {name = State.UNKNOWN_STATE_NAME};
        }

        /// <summary>
        /// The base version sends the result to the current state's onCompleted delegates.
        /// </summary>
        public virtual void OnStateCompleted(StateExitResult exitResult) // Just override this if you dont wanna use the callback chain to execute your code on complete
        {
            var currentStateCallbacks = GetStateCallbacks(currentState.Name());

            currentStateCallbacks.onCompleted?.Invoke(exitResult);
        }

        /// <summary>
        /// All three registrations need the state to be added first; otherwise GetStateCallbacks
        /// returns an unstored container.
        /// </summary>
        public void  AddCallbackForStateStarted(string _stateName, Action   cb) { AddCallbackForStateEvent(_stateName, AddCallbackForStateStarted, cb); }
        public void  AddCallbackForStateCompleted(string _stateName, Action<StateExitResult> cb) { AddCallbackForCompleted(_stateName, cb); }
        public void  AddCallbackForStateFinished(string       _stateName, Action<StateExitResult> cb) { AddCallbackForFinish(_stateName, cb); }

        protected void AddCallbackForStateEvent(string _stateName, Action<StateCallbacks, Action> addCallbackForState, Action cb)
        {
            var state = GetStateCallbacks(_stateName); addCallbackForState(state, cb);
        }

        protected void AddCallbackForCompleted(string _stateName, Action<StateExitResult> cb)
        {
            var state = GetStateCallbacks(_stateName);

            AppendCallbacksForStateCompleted(state, cb);
        }

        protected void AddCallbackForFinish(string _stateName, Action<StateExitResult> cb) { var state = GetStateCallbacks(_stateName); AppendCallbackForStateFinished(state, cb); }

        /// <summary>
        /// Delegates are combined with +=, so each registration adds another call, duplicates
        /// included, and calls run in registration order.
        /// </summary>
        private static void AddCallbackForStateStarted(StateCallbacks state, Action cb) { state.onStarted     += ()           => cb(); }
        private static void AppendCallbacksForStateCompleted(StateCallbacks state, Action<StateExitResult> cb) { state.onCompleted += (exitResult) => cb(exitResult); }
        private static void AppendCallbackForStateFinished(StateCallbacks state, Action<StateExitResult> cb) { state.onFinished  += (exitResult) => cb(exitResult); }

        public void SetProp(string key, object value)
        {
            props.Add(key, value);
        }

        /// <summary>
        /// The global state, already entered when it was added, is entered again here before the
        /// current state, with the same bundle.
        /// </summary>
        public void PerformEnter(DataBundle bundle)
        {
            var globalState = GetGlobalState();
            globalState?.PerformEnter(bundle);
            
            currentState?.PerformEnter(bundle);
        }

        /// <summary>
        /// Only the current state is forwarded to; the global state is driven through
        /// ProcessGlobalState.
        /// </summary>
        public void PerformUpdate()
        {
            currentState?.PerformUpdate();
        }

        public void PerformFixedUpdate()
        {
            currentState?.PerformFixedUpdate();
        }

        public void PerformLateUpdate()
        {
            currentState?.PerformLateUpdate();
        }

        public void PerformExit()
        {
            currentState?.PerformExit();
        }

        /// <summary>
        /// UPDATE maps to PerformUpdate and LATE to PerformLateUpdate, and any other value runs
        /// PerformFixedUpdate. Without a _Global state the call does nothing.
        /// </summary>
        public void ProcessGlobalState(StateMachineMB.UPDATETYPE updateType)
        {
            var globalState = GetGlobalState();

            if (globalState == null)
            {
                return;
            }
            
            if (StateMachineMB.UPDATETYPE.UPDATE.Equals(updateType)) globalState.PerformUpdate();
            else if (StateMachineMB.UPDATETYPE.LATE.Equals(updateType)) globalState.PerformLateUpdate();
            else globalState.PerformFixedUpdate();
        }

    }
}
