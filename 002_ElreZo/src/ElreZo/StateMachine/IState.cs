/*
 * Contract for every state that StateMachine and PushDownAutomata drive: lifecycle hooks for
 * entry, each update phase and exit, plus a name, completion result, start time and active flag.
 */
using UnityEngine;

namespace ElreZo.StateMachine
{
    public interface IState
    {
        void Initialize(IState parent, Transform objectTransform);
        void PerformEnter(DataBundle      bundle);
        void PerformUpdate();
        void PerformFixedUpdate();
        void PerformLateUpdate();
        void PerformExit();
        string            Name();
        StateExitResult GetCompletionResult();
        /// <summary>
        /// StateMachine sets this to Time.time just before calling PerformEnter.
        /// </summary>
        void              StartTime(float time);
        float             StartTime();
        
        bool Active { get; set; }
    }
}
