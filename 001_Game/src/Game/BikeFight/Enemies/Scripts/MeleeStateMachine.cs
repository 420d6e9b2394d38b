/*
 * Nested state machine for the melee attack. Entering it always starts AlignState, which later
 * calls GoToChargeState, and ChargeState leaves by asking the enclosing vehicle machine to wander.
 * Each Configure does not store its dependency; it passes this machine and the dependency to
 * ConfigureHierarchy. That lets the vehicle machine's per-state injection handle this machine like
 * any other state.
 */
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;
using Game.Scripts.Components.SpriteAnimations;
namespace Game.BikeFight.Enemies.Scripts
{
    public class MeleeStateMachine : StateMachineMB, IConfigurable<GameCharacter>, IConfigurable<Rigidbody2D>, IConfigurable<SpriteRenderer>, IConfigurable<SpriteAnimator>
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
            // Entering always restarts at alignment, so every melee round begins with the
            // approach.
            GoToAlignState();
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
        /// Names given to SetCurrentState match the child states' class names, so renaming a state
        /// class also means changing these strings.
        /// </summary>
        public void SetStateByName(string nameState)
        {
            SetCurrentState(nameState);
        }
        public void GoToChargeState()
        {
            // Called by AlignState when its distance or time limit is reached.
            SetStateByName("ChargeState");
        }
        public void GoToAlignState()
        {
            // Also used as the entry state from PerformEnter.
            SetStateByName("AlignState");
        }
        #endregion
    }
}
