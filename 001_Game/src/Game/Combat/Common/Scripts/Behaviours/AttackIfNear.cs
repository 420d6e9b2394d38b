/*
 * Decides whether its owner should switch into an attack state. It needs an attack name and a hit
 * box that overlaps a hurt box belonging to an enemy of the owner's team. When both hold, it sets
 * the state machine to that attack and returns true. With onlyAttackCharacters set, an overlap
 * counts only when the hit object has a HitReceiver whose selector is a character.
 */
using Game.Combat.Common.Extensions.State;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts.Behaviours
{
    /// <summary>
    /// A struct whose fields are all readonly, so it can be copied freely; copies share the same
    /// state machine, selector and hit box.
    /// </summary>
    public struct AttackIfNear
    {
        private readonly StateMachine     _stateMachine;
        private readonly BoxCollider2D    _hitBox;
        private readonly Selector         _selector;
        private readonly string           _attackName;
        private readonly bool             _onlyAttackCharacters;

        public AttackIfNear(StateMachine stateMachine,
                            Selector     selector,
                            BoxCollider2D hitBox,
                            string       attackName,
                            bool onlyAttackCharacters)
        {
            _selector         = selector;
            _stateMachine     = stateMachine;
            _hitBox           = hitBox;
            _attackName       = attackName;
            _onlyAttackCharacters = onlyAttackCharacters;
        }

        public bool Perform()
        {
            // An empty attack name turns the behaviour off.
            if (_attackName == string.Empty) return false;

            // The team comes from the owner's own HitReceiver, so targets are judged against the
            // owner's team.
            Team team = _selector.HitReceiver.team;
            RaycastHit2D collidingTarget = HitBox.IsOverlappingWithAnEnemy(CombatLayers.HURTBOX_MASK, _selector, _hitBox, team);
            if (!collidingTarget) return false;
            
            if (_onlyAttackCharacters)
            {
                collidingTarget.collider.TryGetComponent(typeof(HitReceiver), out Component component);
                HitReceiver receiver = component as HitReceiver;
                // A collider without a HitReceiver, or one whose selector is not a character, is
                // ignored.
                if (!receiver || !receiver.Selector.IsCharacter) return false;
            }

            _stateMachine.SetCurrentState(_attackName);
            return true;
        }
    }
}
