/*
 * Runs a bike's knock-down slide. On entry it plays the drift clip, hides the shadow, takes a
 * fresh attack id, plays the knock-down sound and lifts the sprite. Each update then pushes the
 * bike along its facing direction at a speed that friction lowers, and hits grounded hurt boxes in
 * its path. When the speed reaches zero it hands over to "WaitingToExplode".
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Bikers.Scripts
{
    public class Drifting : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>
    {
        /// <summary>
        /// Equal to the friction per second, so the slide lasts about one second of frame time
        /// whatever the frame rate.
        /// </summary>
        private const int INITIAL_SPEED = 30;
        private const int FRICTION_FORCE = 30;
        
        private BoxCollider2D _hitBox;
        private string _attackId;
        /// <summary>
        /// Preallocated buffer reused by every CheckHit call, so the overlap query does not
        /// allocate each frame.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[20];

        private Selector _selector;
        private IClipAnimator _clipAnimator;

        private float _currentSpeed;
        
        private const string DRIFTING_ANIMATION = "Drifting";
        
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            // Requires a child object named "HitBox" with a BoxCollider2D; the lookup runs once
            // here, not per frame.
            _hitBox = transform.Find("HitBox").GetComponent<BoxCollider2D>();
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation(DRIFTING_ANIMATION, 0, -1f, false);
            _selector.Shadow.Disable();
            // A new id on each entry, so every drift counts as its own attack.
            _attackId = AttackRegistry.GenerateAttackId(name);
            AudioService.PlaySound("SFX_BW_Bike_Joust_KnockDown");
            _currentSpeed = INITIAL_SPEED;
            var spritePos = _selector.spriteTr.localPosition;
            spritePos.y += 0.5f; //Centering the sprite acording to its height
            _selector.spriteTr.localPosition = spritePos;
            
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            Movement.MoveToDirection(_selector.Transform, new Vector2(_selector.FacingDir, 0), _currentSpeed);
            // Example: at 60 frames per second the speed drops by 0.5 each frame, from 30 to zero
            // in 60 frames.
            _currentSpeed -= Time.deltaTime * FRICTION_FORCE;
            // Hits are checked even on the frame the speed reaches zero, before the state change.
            CheckHit();
            if (_currentSpeed > 0) return;
            ParentStateMachineMb.SetCurrentState("WaitingToExplode");
        }

        private void CheckHit()
        {
            var options = CollisionOptions.Default;
            // Limits the vertical gap to the hit box height, so only targets on roughly the same
            // lane count.
            options.maxYDifference = _hitBox.size.y;
            var size = HitBox.OverlappingHurtBoxesFor(_hitBox,_selector,_hits,options);
            if (size == 0) return; //Nothing to hit.
            // One descriptor is built per frame and shared by every receiver hit in that frame.
            var hitDescriptor = new HitDescriptor(_attackId, 3, -_selector.FacingDir, true, false,
                    _selector.Transform.position, _selector.Transform, new Vector2(0.5f, 0.5f),
                    HitDescriptor.Type.MELEE) { hitPauseTime = 0.2f};

            for (var i = 0; i < size; i++)
            {
                var hurtBox = _hits[i].collider.GetComponent<HitReceiver>();
                // Targets in the air are skipped, so jumping over the bike avoids the hit.
                if (hurtBox.Selector.IsInAir) continue;
                hurtBox.Hit(hitDescriptor);
            }
        }
    }
}
