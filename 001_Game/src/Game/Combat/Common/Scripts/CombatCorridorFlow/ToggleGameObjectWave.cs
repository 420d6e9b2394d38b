/*
 * Wave that sets the target's active state to the active field when it starts and reports
 * completion immediately, so the flow can switch objects on or off between other waves.
 */
namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    using UnityEngine;
    
    public class ToggleGameObjectWave : CorridorWave
    {
        public bool active = true;

        public GameObject target;

        public override void Prepare() {}

        public override void StartWave()
        {
            target.SetActive(active);
        }

        public override void PerformUpdate() {}

        public override bool IsCompleted()
        {
            return true;
        }

        public override void OnFinished() {}
    }
}
