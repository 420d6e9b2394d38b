/*
 * A combat FSM for a wrestler NPC. It builds a Brain from two named child TargetDetectors, one
 * general and one for the jump attack, plus the selector, then injects selector, brain and parent
 * Seeker into the hierarchy. The brain is ticked after each base update, and a release is
 * forwarded to it only while the NPC is grabbed.
 */
using Game.Combat.Common.Extensions.StateMachineMB;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;

namespace NonPlayableCharacters.Combat
{
    public class AIRS_Wrestler_CombatFsm : NpcCombatFSM
    {
        public override void Initialize(ElreZo.StateMachine.IState parent, UnityEngine.Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            var seeker = GetComponentInParent<Pathfinding.Seeker>();
            // The children must be named exactly "TargetDetector" and "JumpAttackTargetDetector";
            // Find returns only direct children.
            var targetDetector = transform.Find("TargetDetector")
                .GetComponent<TargetDetector>();
            var jumpAttackTargetDetector = transform.Find("JumpAttackTargetDetector")
                .GetComponent<TargetDetector>();

            _brain = new Game.NonPlayableCharacters.AIRS_Wrestler.Scripts.Brain(this, targetDetector,
                jumpAttackTargetDetector, _selector);
            // The brain is injected through the INpcCombatBrain interface, not its concrete type.
            ComponentInjector.ConfigureHierarchy<Game.Combat.Selector,
                Game.NonPlayableCharacters.Scripts.Combat.INpcCombatBrain,
                Pathfinding.Seeker>(
                this,
                _selector,
                _brain, seeker);
        }
        
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _brain.Update();
        }
        
        private void OnDrawGizmosSelected() => _brain?.DrawGizmosSelected();

        public override void OnRelease()
        {
            // Only a release from the Grabbed state reaches the brain; in any other state the call
            // does nothing.
            if (!currentStateName.Equals("Grabbed"))
            {
                return;
            }
            
            _brain.OnBeReleased();
        }
    }
}
