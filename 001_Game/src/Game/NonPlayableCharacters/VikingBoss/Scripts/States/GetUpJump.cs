/*
 * Plays the boss's get-up clip and, at the clip's "HitGround" trigger, slams the ground. The slam
 * shakes the camera, hits grounded targets under a dedicated box, places a floor-breaking effect
 * at the boss and tells the brain the boss has got up. The boss is made invulnerable on entry, and
 * the floor effect stays disabled until the slam.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.NonPlayableCharacters.VikingBoss.BreaksFloor;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Selector = Game.Combat.Selector;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.States {
    public class GetUpJump : State, IConfigurable<Selector>, IConfigurable<Brain>,
        IConfigurable<IClipAnimator>, IConfigurable<FloorBreakingEffect> {
        /// <summary>
        /// Public so it can be assigned on the component; it defines the area the slam tests.
        /// </summary>
        public BoxCollider2D hitGroundHitBox;
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];
        private IClip _clip;
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private Brain _brain;
        private System.Action _unsubscribeFromAnimationTrigger;
        private const float HIT_PAUSE_TIME = 1.0f;
        private FloorBreakingEffect _breakFloorObject;

        public void Configure(Selector configuredSelector) {
            _selector = configuredSelector;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
            // The clip is looked up once here, so PerformEnter and the trigger filter use the same
            // clip.
            _clip = _clipAnimator.GetClipByName("GetUp");
            // Removes the listener from an earlier configuration, so each trigger is handled only
            // once.
            _unsubscribeFromAnimationTrigger?.Invoke();
            _unsubscribeFromAnimationTrigger = _clipAnimator.AddTriggerListener(OnAnimationCompleted);
        }

        public void Configure(Brain dependency) {
            _brain = dependency;
        }

        private void OnAnimationCompleted(ref TriggerCallback callback) {
            var callbackName = _clip?.Name;
            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, callbackName,
                    callback.animationName)) {
                return;
            }

            // Only the trigger named "HitGround" starts the slam; the clip's other triggers are
            // ignored.
            if (callback.strValue != "HitGround") {
                return;
            }

            Shake();
            SpawnHit();
            // The effect is moved to the boss before it is enabled, so it appears where the boss
            // lands.
            _breakFloorObject.transform.position = _selector.Position;
            _breakFloorObject.Enable();
            _brain.OnGetUp();
        }

        public void Configure(FloorBreakingEffect dependency) {
            _breakFloorObject = dependency;
            // Hidden as soon as it is configured, so it shows only after a slam.
            _breakFloorObject.Disable();
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            _selector.SetInvulnerable(true);
            // Clears leftover physics and the sprite offset, so the get-up starts from a reset
            // body and sprite.
            _selector.PhysicBody.Reset();
            _selector.ResetSpritePosition();
            _selector.FaceTo(_brain.GetTarget().transform);
            _breakFloorObject.Disable();
            _clipAnimator.PlayAnimation(_clip);
        }

        private static void Shake() {
            Feedback.ShakeCamera(50.0f, 10.0f, 0.1f, 2.0f);
        }

        private void SpawnHit() {
            var options = CollisionOptions.Default;
            // Allows a y gap of up to 3 units between the slam box and a target.
            options.maxYDifference = 3.0f;
            var hitCount = HitBox.OverlappingHurtBoxesFor(
                hitGroundHitBox, _selector,
                _hits, options
            );

            if (hitCount == 0) {
                return;
            }

            var success = false;
            // One descriptor, and so one attack id, is shared by every target of this slam.
            var descriptor = CreateHitDescriptor();
            for (var i = hitCount - 1; i >= 0; i -= 1) {
                RaycastHit2D castResult = _hits[i];
                HitReceiver receiver = castResult.collider.GetComponent<HitReceiver>();
                // Airborne targets are skipped, so a jumping target avoids the slam.
                if (receiver.Selector.IsInAir) {
                    continue;
                }

                var result = receiver.Hit(descriptor);

                if (!result.success) {
                    continue;
                }

                success = true;
            }

            // The HIT_PAUSE_TIME pause, which matches the descriptor's hit pause, follows only
            // when at least one target accepted the hit.
            if (success) {
                _selector.PerformPause(HIT_PAUSE_TIME);
            }
        }

        private HitDescriptor CreateHitDescriptor() {
            return new(
                AttackRegistry.GenerateAttackId("Viking_Ground_Hit"),
                6,
                _selector.FacingDir,
                true,
                false,
                _selector.Transform,
                new Vector2(0.2f, 1.0f),
                HitDescriptor.Type.MELEE
            ) {
                hitPauseTime = HIT_PAUSE_TIME,
            };
        }
    }
}
