/*
 * Nested state machine for the ranged attack. Entering it always starts AimState, and ShootState
 * ends the attack by sending the enclosing vehicle machine to wander. Each Configure does not
 * store its dependency; it passes this machine and the dependency to ConfigureHierarchy. That lets
 * the vehicle machine's per-state injection handle this machine like any other state.
 */
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;
using Game.Scripts.Components.SpriteAnimations;
namespace Game.BikeFight.Enemies.Scripts
{
    public class ShootRangeStateMachine : StateMachineMB, IConfigurable<GameCharacter>, IConfigurable<Rigidbody2D>, IConfigurable<SpriteRenderer>, IConfigurable<SpriteAnimator>
    {
        public void Configure(GameCharacter dependency)
        {
            // The dependency is forwarded with this machine as the root of the hierarchy.
            Game.Combat.Common.Extensions.StateMachineMB.ComponentInjector.ConfigureHierarchy(this, dependency);
        }
        public void Configure(Rigidbody2D dependency)
        {
            Game.Combat.Common.Extensions.StateMachineMB.ComponentInjector.ConfigureHierarchy(this, dependency);
        }
        public void Configure(SpriteRenderer dependency)
        {
            Game.Combat.Common.Extensions.StateMachineMB.ComponentInjector.ConfigureHierarchy(this, dependency);
        }
        public void Configure(SpriteAnimator dependency)
        {
            Game.Combat.Common.Extensions.StateMachineMB.ComponentInjector.ConfigureHierarchy(this, dependency);
        }
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            Debug.Log("Inicializado" + this);
        }
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Entering always restarts at aiming, so every ranged round begins from AimState.
            GoToAimState();
        }
        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);
            // Logs each child state as it is registered with this machine.
            Debug.Log("OnStateAdded->" + state + "//" + this);
        }
        public override void PerformExit()
        {
            base.PerformExit();
        }
        #region StateChanges  
        /// <summary>
        /// The state names used by SetCurrentState match the class names of the child states.
        /// </summary>
        public void SetStateByName(string nameState)
        {
            SetCurrentState(nameState);
        }
        public void GoToShootState()
        {
            // Moves from aiming to firing within this machine.
            SetCurrentState("ShootState");
        }
        public void GoToAimState()
        {
            // Also used as the entry state from PerformEnter.
            SetCurrentState("AimState");
        }

        #endregion
    }
}
