/*
 * An NPC combat brain that never attacks. Selection and every event callback put the enemy's
 * combat state machine into "Wait". Update only turns the enemy toward the player, and only while
 * its state is "Wait" or "Handled". It reports no target and says it is never attacking.
 */
using Game.Combat;
using Game.NonPlayableCharacters.Scripts.Combat;
using UnityEngine;

namespace Game.CombatTutorial.NewTutorial.Helpers
{
    public class PassiveBrain : INpcCombatBrain
    {
        private readonly Selector _enemySelector;

        public PassiveBrain(Selector enemySelector)
        {
            _enemySelector = enemySelector;
        }

        public void OnEnemySelected(Combat.Selector gameObject)
        {
            GoToWaitState();
        }

        public void Update()
        {
            var state = _enemySelector.CombatStateMachine.currentStateName;

            // In any other state the enemy keeps its current facing.
            if (state == "Wait" || state == "Handled")
            {
                _enemySelector.FaceTo(SelectorsManager.Player.transform);
            }
        }

        public void DrawGizmosSelected()
        {
        }

        public GameObject GetTarget()
        {
            return null;
        }

        public void OnBeHurt()
        {
            GoToWaitState();

        }

        public void OnTimeInGroundFinished()
        {
            GoToWaitState();
        }

        public void OnGetUp()
        {
            GoToWaitState();

        }

        public void OnBeReleased()
        {
            GoToWaitState();

        }

        public void OnDecisionNeeded(string subject)
        {
            GoToWaitState();

        }

        public void OnAttackFinished(string name, bool success)
        {
            GoToWaitState();

        }

        public bool IsAttacking()
        {
            return false;
        }

        private void GoToWaitState()
        {
            _enemySelector.CombatStateMachine.SetCurrentState("Wait");
        }
    }
}
