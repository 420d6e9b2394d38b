/*
 * Logs the int read from the entry DataBundle, then once TimeSinceStart() exceeds 3 switches back
 * to State1, so the demo alternates between both states.
 */
using ElreZo.StateMachine;
using UnityEngine;


namespace Demo.Scripts
{
    public class State2Action : StateAction
    {
        protected override void OnEnter(DataBundle bundle)
        {
            Debug.Log($"State2Action received value {bundle.GetInt()} from the DataBundle");
        }

        protected override void OnUpdate()
        {
            if (TimeSinceStart() > 3f)
            {
                stateMachine.SetCurrentState("State1");
            }
        }
    }
}
