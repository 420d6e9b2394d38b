/*
 * Once TimeSinceStart() exceeds 3, switches the owning state machine to the state named State2.
 */
using ElreZo.StateMachine;
using UnityEngine;


namespace Demo.Scripts
{
    public class State1Action : StateAction
    {
        protected override void OnUpdate()
        {
            if (TimeSinceStart() > 3f)
            {
                stateMachine.SetCurrentState("State2");
            }
        }
    }
}
