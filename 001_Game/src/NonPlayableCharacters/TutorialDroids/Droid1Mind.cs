/*
 * Chooses the next combat state for a tutorial droid and keeps the root object of the last
 * selected enemy as its target. Selecting an enemy, getting hurt, finishing an attack and most
 * decision requests all lead to a weighted random pick among three movement states. A Fighter
 * droid instead answers every decision request by moving straight to PrepareAttack.
 */
using Game.Combat;
using Game.NonPlayableCharacters.Scripts.Combat;
using ElreZo.StateMachine;
using UnityEngine;

namespace NonPlayableCharacters.TutorialDroids
{
    public class Droid1Mind : INpcCombatBrain
    {
        private readonly StateMachineMB _combatFSM;
        private readonly TutorialDroidFSM.Type _type;
        private GameObject _target;

        public Droid1Mind(StateMachineMB combatFSM, TutorialDroidFSM.Type type)
        {
            _combatFSM = combatFSM;
            _type = type;
        }

        public void Update()
        {
            
        }

        public void DrawGizmosSelected() {}

        public bool IsAttacking() => false;

        public void OnEnemySelected(Selector enemy)
        {
            // Stores the enemy's root object rather than the selector itself, so GetTarget hands
            // back the whole character.
            _target = enemy.RootTr.gameObject;
            RandomState();
        }

        public GameObject GetTarget() => _target;

        public void OnBeReleased()
        {
        }

        public void OnBeHurt()
        {
            RandomState();
        }

        public void OnTimeInGroundFinished()
        {
        }

        public void OnGetUp()
        {
        }

        public void OnDecisionNeeded(string subject)
        {
            // Only Fighter droids skip the random pick, so the other types never start an attack
            // from a decision request.
            if (_type == TutorialDroidFSM.Type.Fighter)
            {
                _combatFSM.SetCurrentState("PrepareAttack");
                return;
            }
            RandomState();
        }
        
        public void OnAttackFinished(string name, bool success)
        {
            RandomState();
        }

        private void RandomState()
        {
            // The range tops out at 1.1 rather than 1, so KeepDistance gets about 45%,
            // FollowingTarget about 36% and Idle about 18%; for example, 0.7 is at least 0.5 but
            // under 0.9 and picks FollowingTarget.
            var random = Random.Range(0f, 1.1f);
            string state;
            if (random < 0.5f)
            {
                state = "KeepDistance";
            }
            else if (random < 0.9f)
            {
                state = "FollowingTarget";
            }
            else
            {
                state = "Idle";
            }
            _combatFSM.SetCurrentState(state, DataBundle.Create(), true);
        }
    }
}
