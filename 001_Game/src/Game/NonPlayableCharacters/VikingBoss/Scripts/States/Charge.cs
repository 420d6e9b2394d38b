/*
 * Runs the boss's charge. It aims a straight line at the target, pauses, then dashes at speed 40
 * inside the scene bounds, hitting anyone its body overlaps. Each fixed step moves the boss; a
 * step that barely changes its x counts as a wall hit, which shakes the scene and camera and
 * re-aims. The late update tests the body's box against hurt boxes and applies a melee hit. After
 * more than two wall hits, or at the first wall hit after striking the target, the brain is asked
 * for a decision with CHARGE_FINISHED_TOPIC.
 */
using System;
using Game.Combat;
using Game.Combat.Common;
using Game.Common.Helpers;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.ScenarioElementShake;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;
using Bounds = Game.Combat.Common.Bounds;
using Selector = Game.Combat.Selector;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.States {
    public class Charge : State, IConfigurable<Selector>, IConfigurable<Brain>, IConfigurable<IClipAnimator> {
        public const string CHARGE_FINISHED_TOPIC = "VikingChargeFinished";
        /// <summary>
        /// Reused result buffer that holds up to five overlaps per frame.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];
        private Selector _selector;
        private Brain _brain;
        private IClipAnimator _clipAnimator;
        private Vector3 _currentDirection;
        private string _attackId;
        private int _hitWallCount;
        private bool _hitTarget;

        private readonly ScenarioShakeEvent _scenarioShakeEvent = new ScenarioShakeEvent {
            force = 10.0f,
        };

        public void Configure(Selector dependency) {
            _selector = dependency;
        }

        public void Configure(Brain dependency) {
            _brain = dependency;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);

            // The wall count and _hitTarget must both be reset before ReloadDirection runs,
            // because that call ends the charge if either still holds a value from the previous
            // charge.
            _hitWallCount = 0;
            // A fresh id for each charge, so every hit from one run shares one attack id.
            _attackId = AttackRegistry.GenerateAttackId("VIKING_CHARGE");
            _clipAnimator.PlayAnimation("Charge");
            _hitTarget = false;
            ReloadDirection();

            _selector.ToggleGhostTrail(true, 0.1f, Color.red, 0.1f, 0.2f);
        }

        public override void PerformFixedUpdate() {
            base.PerformFixedUpdate();
            var oldPos = _selector.Position;
            // Aims one unit ahead along the normalized direction; MoveTo takes the speed and a
            // restriction that keeps the boss inside the scene bounds.
            Vector3 desiredPosition = oldPos + new Vector3(_currentDirection.x, _currentDirection.y);
            _selector.MoveTo(
                desiredPosition,
                40.0f,
                Movement.Restriction.KeepInsideSceneBounds
            );

            // Less than one pixel of horizontal travel in a step counts as a wall hit; for
            // example, a boss held at the left limit keeps the same x.
            if (Math.Abs(oldPos.x - _selector.Position.x) < PixelSize.InUnityUnits(1)) {
                _hitWallCount++;

                Outriders.Events.EventQueue.instance.NotifyEvent("CauseScenarioShaking", _scenarioShakeEvent);
                Feedback.ShakeCamera(30.0f, 5.0f, 0.1f, 0.5f);
                _brain.CheckIfNeedToPlaySound("Stop_Charge");
                ReloadDirection();
            }

            _selector.FaceTo(_currentDirection.x);
        }

        public override void PerformLateUpdate() {
            base.PerformLateUpdate();

            var hitCount = HitBox.OverlappingHurtBoxesFor(
                _selector.HitReceiver.BoxCollider2D,
                _selector, _hits, new CollisionOptions {
                    attackerTeam = Team.None,
                    forcedHit = false,
                    maxYDifference = 1.0f
                }
            );

            if (hitCount == 0) {
                return;
            }

            var success = false;
            // Walks the overlaps from last to first. The first refused hit returns at once, which
            // skips the pause and the punch sound for this frame.
            for (var i = hitCount - 1; i >= 0; i -= 1) {
                var castResult = _hits[i];

                HitReceiver receiver = castResult.collider.GetComponent<HitReceiver>();
                var result = receiver.Hit(new HitDescriptor(
                    _attackId,
                    6,
                    _selector.FacingDir,
                    true,
                    false,
                    _selector.Transform,
                    new Vector2(0.7f, 0.3f),
                    HitDescriptor.Type.MELEE
                ) {
                    hitPauseTime = 0.3f,
                });

                if (!result.success) {
                    return;
                }

                // Recording the strike makes the next wall hit end the charge through
                // CheckHitWallCount.
                _hitTarget = true;
                success = true;
            }

            if (!success) {
                return;
            }

            _selector.PerformPause(0.3f);
            AudioService.PlaySound("SFX_Punch");
        }

        public override void PerformExit() {
            base.PerformExit();
            _hitWallCount = 0;
            _selector.ToggleGhostTrail(false, 0.02f, default, 0.2f, 0.3f);
            _brain.CheckIfNeedToPlaySound("Stop_Charge");
        }

        /// <summary>
        /// Returns true and requests the next decision once the count is above two or the target
        /// was hit. For example, wall hits one and two re-aim, and the third ends the charge.
        /// </summary>
        private bool CheckHitWallCount() {
            if (_hitWallCount <= 2 && !_hitTarget) {
                return false;
            }

            _brain.OnDecisionNeeded(CHARGE_FINISHED_TOPIC);
            return true;
        }

        private void ReloadDirection() {
            var targetPos = _brain.GetTarget().transform.position;
            _selector.FaceTo(targetPos);

            // When the charge has ended, the old direction is kept and no new wind-up pause
            // starts.
            if (CheckHitWallCount()) {
                return;
            }

            _currentDirection = (targetPos - _selector.Position).normalized;

            // Higher fury shortens the wind-up: level 2 or above waits 0.5 s, lower levels wait 1
            // s. The start sound is passed as the pause's callback.
            var pauseTime = _brain.CurrentFuryLevel > 1 ? 0.5f : 1.0f;
            _selector.PerformPause(pauseTime, () => { _brain.CheckIfNeedToPlaySound("Start_Charge"); });
        }

        private void OnDrawGizmos() {
            if (!Active) {
                return;
            }

            // Marks the four scene limits around the boss in the editor while the charge runs.
            Bounds bounds = SceneLimits.Get(_selector.Position, _selector.Position, false);
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(new Vector3(bounds.left, _selector.Position.y), 1.0f);
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(new Vector3(bounds.right, _selector.Position.y), 1.0f);
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(new Vector3(_selector.Position.x, bounds.top), 1.0f);
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(new Vector3(_selector.Position.x, bounds.bottom), 1.0f);
        }
    }
}
