/*
 * Dashes the rider along the line to where the player stood at entry. It charges forward at
 * chargeSpeed for one second with an up or down attack animation, then backs off the other way in
 * idle for half a second. After that it hands control to the grandparent VehicleNpcStateMachine's
 * wander state. The direction is captured once in PerformEnter, so the charge does not follow the
 * player afterwards.
 */
using UnityEngine;
using ElreZo.StateMachine;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine.Events;
using Game.Combat.Common;
namespace Game.BikeFight.Enemies.Scripts
{
    public class ChargeState : State, IConfigurable<GameCharacter>, IConfigurable<Rigidbody2D>, IConfigurable<SpriteRenderer>, IConfigurable<SpriteAnimator>
    {
        public const string ATTACK_UP_ANIM = "AttackUp";
        public const string ATTACK_DOWN_ANIM = "AttackDown";
        public const string IDLE = "Idle";
        public float chargeSpeed = 6f;
        float currentTime;

        private GameCharacter _character;
        private Rigidbody2D _rigid;
        private SpriteRenderer _spriteRenderer;
        private SpriteAnimator _spriteAnimator;
        private Transform playerPosition;
        private Vector2 move;
        private Vector2 movementVelocity;
        public void Configure(GameCharacter dependency)
        {
            _character = dependency;
        }
        public void Configure(Rigidbody2D dependency)
        {
            _rigid = dependency;
        }
        public void Configure(SpriteRenderer dependency)
        {
            _spriteRenderer = dependency;
        }
        public void Configure(SpriteAnimator dependency)
        {
            _spriteAnimator = dependency;
        }
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
        }
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            playerPosition = SelectorsManager.Player.gameObject.transform;
            move = playerPosition.position - _rigid.transform.position;
            currentTime = 0;

            // The animation depends on whether the player is above the rider at entry, and equal
            // heights play the down animation.
            if(playerPosition.position.y > _rigid.transform.position.y)
                _spriteAnimator.Play(ATTACK_UP_ANIM);
            else
                _spriteAnimator.Play(ATTACK_DOWN_ANIM);

        }
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            currentTime += Time.deltaTime;
            // Phases are tested latest first: past 1.5 s it wanders, past 1 s it reverses,
            // otherwise it charges. With move (3, 4) and chargeSpeed 6, the forward velocity is
            // (3.6, 4.8) and the retreat velocity is (-3.6, -4.8).
            if (currentTime > 1.5f)
                (((_parent as MeleeStateMachine).ParentFSM as VehicleNpcStateMachine)).GoToWanderState();
            else if (currentTime > 1f)
            {
                // Idle is requested again on every frame of the retreat phase.
                _spriteAnimator.Play(IDLE);
                movementVelocity = new Vector2(move.normalized.x, move.normalized.y) * -chargeSpeed;
            }
            else
            movementVelocity = new Vector2(move.normalized.x, move.normalized.y) * chargeSpeed;

            // On the frame that requests wander, movementVelocity still holds the previous phase's
            // value, and it is applied here.
            _rigid.velocity = movementVelocity;
        }
    }
}
