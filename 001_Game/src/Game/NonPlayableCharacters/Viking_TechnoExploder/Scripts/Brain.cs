/*
 * Chooses states for the exploding Viking. With no live target it seeks one; after the
 * chase-for-explosion completes it prepares the explosion; near the target it points; otherwise it
 * chases. Every switch also sets invulnerability, which is on only while pointing or preparing the
 * explosion. Update turns the character toward the target except while preparing or carrying out
 * the explosion.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.NonPlayableCharacters.Scripts.Combat;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Viking_TechnoExploder.Scripts
{
    public class Brain : INpcCombatBrain
    {
        private const string POINTING = "Pointing";
        private const string CHASE_FOR_EXPLOSION_STATE = "ChasingForExplode";
        private const string CHASE_STATE = "Chase";
        /// <summary>
        /// Public so the combat FSM can attach the blink sound to the start of this state.
        /// </summary>
        public const string PREPARE_EXPLOSION = "PrepareExplosion";
        private const string EXPLODING_STATE = "Exploding";
        private readonly TargetDetector _targetDetector;
        private readonly Selector _selector;
        private Selector _target;
        private readonly StateMachineMB _fsm;

        public Brain(StateMachineMB fsm, Selector selector, TargetDetector targetDetector)
        {
            _fsm = fsm;
            _targetDetector = targetDetector;
            _selector = selector;
        }

        public void OnEnemySelected(Selector targetSelector)
        {
            _target = targetSelector;
            _targetDetector.ConfigureTarget(_target);
            OnDecisionNeeded();
        }

        public void Update()
        {
            if (_target == null)
                return;

            // Facing stops changing once the explosion is being prepared, so the blast keeps the
            // direction it had.
            if (_fsm.currentStateName != PREPARE_EXPLOSION && _fsm.currentStateName != EXPLODING_STATE)
                _selector.FaceTo(_target.Transform);
        }

        public void DrawGizmosSelected()
        {
        }

        public GameObject GetTarget() => _target.Transform.gameObject;

        public void OnBeHurt() => OnDecisionNeeded();

        public void OnTimeInGroundFinished() => SetState("GetUp");

        public void OnGetUp() => OnDecisionNeeded();

        public void OnBeReleased() => OnDecisionNeeded();

        public void OnDecisionNeeded(string subject = "")
        {
            if (_target == null || _target.IsDead)
                SetState("SeekingTarget");
            else
            {
                // The subject is matched literally; the default empty string and any other text
                // fall through to the proximity check.
                if (subject == "Chase_for_explode_completed")
                    SetState(PREPARE_EXPLOSION);
                else if (_targetDetector.isNearby)
                    SetState(POINTING);
                else
                    SetState(CHASE_STATE);
            }
        }

        public void OnAttackFinished(string name, bool success) => OnDecisionNeeded();

        public bool IsAttacking() => false;

        private void SetState(string stateName)
        {
            // Recomputed on every switch, so entering any other state, SeekingTarget included,
            // clears invulnerability.
            bool isInvulnerable = stateName == PREPARE_EXPLOSION || stateName == POINTING;
            _selector.SetInvulnerable(isInvulnerable);
            _fsm.SetCurrentState(stateName);
        }
    }
}
