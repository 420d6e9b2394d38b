/*
 * Switches a StateMachineMB to a named state when launched. Before switching, it checks that a
 * machine is assigned, that the name is not empty and that the machine contains that state; if any
 * check fails, it logs an error and leaves the machine untouched.
 */
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.CauseEffect
{
    public class EffectFsmChangeState : Effect
    {
        public StateMachineMB fsm;
        public string state;

        public override void LaunchEffect()
        {
            if (!this.fsm)
            {
                Debug.LogError($"Effect {this.GetType().Name} in {this.name} does not have a fsm assigned");
                return;
            }

            if (this.state.Equals(string.Empty))
            {
                Debug.LogError($"Effect {this.GetType().Name} in {this.name} does not have a state defined");
                return;
            }

            // Looking the name up first means an unknown state only logs, instead of reaching
            // SetCurrentState.
            if (!this.fsm.stateMachine.StateExist(this.state))
            {
                Debug.LogError($"Effect {this.GetType().Name} in {this.name}, {this.fsm.name} does not contain {this.state}");
                return;
            }

            this.fsm.SetCurrentState(this.state);
        }
    }
}
