/*
 * Keeps a stack of states where only the top one is live. Push exits the old top before entering
 * the new one, and Pop exits the top and re-enters the state beneath it. The class also implements
 * IState by forwarding each lifecycle call to the top, so a whole stack can be nested as one
 * state. Its own name, start time and completion result are constants.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElreZo.StateMachine.PushDownAutomata
{
    public class PushDownAutomata : IState
    {
        private readonly Stack<IState> _stack = new Stack<IState>();

        public IState currentState => _stack.Count > 0 ? _stack.Peek() : null;

        public int StateCount => _stack.Count;
        public bool IsEmpty => StateCount == 0;

        public void Initialize(IState parent, Transform objectTransform)
        {
        }

        public void Push(IState state)
        {
            var isNotEmpty = _stack.Count > 0;
            if (isNotEmpty)
            {
                _stack.Peek().PerformExit();
            }

            _stack.Push(state);
            // Each pushed state is entered with a new bundle from DataBundle.Create(), never with
            // caller data.
            state.PerformEnter(DataBundle.Create());
        }

        public IState Pop()
        {
            // Stack.Peek and Pop throw InvalidOperationException on an empty stack, so Pop needs
            // at least one state. The ?. only guards against a null entry.
            _stack.Peek()?.PerformExit();
            var state = _stack.Pop();
            
            var isEmpty = _stack.Count == 0;
            if (isEmpty)
            {
                return state;
            }

            // The revealed state gets PerformEnter again, so a state on this stack must tolerate
            // being entered several times.
            _stack.Peek()?.PerformEnter(DataBundle.Create());
            return state;
        }

        public IState Peek()
        {
            return _stack.Peek();
        }

        public void PerformEnter(DataBundle bundle)
        {
            currentState?.PerformEnter(bundle);
        }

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

        public string            Name()              => string.Empty;
        public StateExitResult GetCompletionResult() => StateExitResult.CreateCompletedResult();
        public void              StartTime(float     time) { }
        public float             StartTime()         => 0;

        public bool Active { get; set; }
    }
}
