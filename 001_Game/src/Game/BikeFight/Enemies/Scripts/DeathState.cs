/*
 * Runs the rider's death sequence. On entry it disables the rider's collider, plays the death
 * animation on both the rider sprite and a child Bike sprite, shakes the camera and plays two
 * sounds. On every frame after that it drives the body left at a fixed 45 units per second.
 */
using UnityEngine;
using ElreZo.StateMachine;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine.Events;
using Game.Combat.Common;
using Services.Audio;
using Game.Combat;
namespace Game.BikeFight.Enemies.Scripts
{
    public class DeathState : State, IConfigurable<GameCharacter>, IConfigurable<Rigidbody2D>, IConfigurable<SpriteRenderer>, IConfigurable<SpriteAnimator>
    {
        public const string DEATH_ANIM = "Death";

        private GameCharacter _character;
        private Rigidbody2D _rigid;
        private SpriteRenderer _spriteRenderer;
        private SpriteAnimator _spriteAnimator;
        private SpriteAnimator _bikeAnimator;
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
            // The collider sits on the rigidbody's object, and disabling it ends physics contacts
            // for the dying rider.
            _rigid.GetComponent<Collider2D>().enabled = false;
            VehicleNpcStateMachine vehicleSM = _parent as VehicleNpcStateMachine;
            // The Bike animator is found by child name under the vehicle machine's transform, so
            // the parent must be a VehicleNpcStateMachine that has a child named Bike.
            _bikeAnimator = vehicleSM.transform.Find("Bike").GetComponent<SpriteAnimator>();
            _bikeAnimator.Play(DEATH_ANIM);
            _spriteAnimator.Play(DEATH_ANIM);
            Feedback.ShakeCamera(5, 20, 0.1f, 0.5f);
            AudioService.PlaySound("SFX_Death_Human_Male");
            AudioService.PlaySound("SFX_CarExplosion_Far");

        }
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // The velocity is reassigned every frame, so collisions or drag cannot change the
            // drift.
            _rigid.velocity = new Vector2(-45, 0);
        }
    }
}
