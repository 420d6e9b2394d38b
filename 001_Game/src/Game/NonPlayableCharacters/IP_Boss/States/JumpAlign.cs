/*
 * Boss jump state that ends at a chosen point. On entry it makes her invulnerable, plays the jump
 * clip and sets the force, gravity and clamped destination for the configured JumpType. Nothing
 * moves until the animator fires a "JumpStarted" trigger. After that, FixedUpdate steers her
 * toward the destination and LateUpdate detects the landing, removes invulnerability and asks the
 * brain for the next decision. The trigger listener is registered in Configure(IClipAnimator), so
 * that call must come before any entry.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Boss.States
{
    public class JumpAlign: State, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<INpcCombatBrain>
    {
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private INpcCombatBrain _brain;
        private Vector3 _destinationPos;
        /// <summary>
        /// Reset on each entry and set only by the animation trigger, so movement waits for the
        /// clip's take-off frame.
        /// </summary>
        private bool _jumpStarted;

        /// <summary>
        /// Chosen per state instance; it decides which destination rule ConfigureJump uses.
        /// </summary>
        public JumpType jumpType;
        
        public enum JumpType
        {
            Align,
            Evade,
            Back
        }
        
        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }

        private void OnAnimationTrigger(ref TriggerCallback trigger)
        {
            if (trigger.strValue != "JumpStarted") return;
            _jumpStarted = true;
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _jumpStarted = false;
            _selector.HitReceiver.Enable();
            _selector.SetInvulnerable(true);
            _clipAnimator.PlayAnimation("Jump", 0, -1f, true);
            ConfigureJump();
        }

        private void ConfigureJump()
        {
            var jumpForce = Vector2.zero;
            var gravity = 0f;
            var destination = Vector3.zero;
            
            // Read once at entry; a later move by the target changes facing but not the
            // destination.
            var targetTr = _brain.GetTarget().transform;
            var cameraBounds = ScreenBounds.Get();
            var cameraRelativeDir = Facing.GetRelativeFacingDir(_selector.Transform,cameraBounds.center);
            switch (jumpType)
            {
                case JumpType.Align:
                    jumpForce = new Vector2(0f, 30f);
                    gravity = 130f;
                    // Align keeps her own x, plus or minus 1, but moves her to the target's y, so
                    // she lines up on the target's lane.
                    var offset = Random.Range(-1f, 1f);
                    destination = new Vector3(_selector.Position.x + offset,
                        targetTr.position.y, 0f);
                    break;
                case JumpType.Back:
                    jumpForce = new Vector2(0f, 50f);
                    gravity = 130f;
                    // Example: x=20 with FacingDir 1 gives a destination of x=10, ten units behind
                    // her.
                    destination = _selector.Position - new Vector3(10 * _selector.FacingDir, 0f, 0f);
                    break;
                case JumpType.Evade:
                    jumpForce = new Vector2(0f, 50);
                    gravity = 130f;
                    var xOffset = Random.Range(-15f, 15f);
                    var yOffset = Random.Range(-2f, 2f);
                    // xOffset spans -15 to 15, so the distance factor runs from -5 to 25 and may
                    // even land on the near side of the target.
                    destination = new Vector3(targetTr.position.x + (10 + xOffset) * -cameraRelativeDir,
                        _selector.Position.y + yOffset, _selector.Position.z);
                    break;
                default:
                    // After this request the method still goes on with zero force, zero gravity
                    // and the origin as destination.
                    _brain.OnDecisionNeeded("");
                    break;
            }

            var sceneLimits = SceneLimits.Get(_selector.Position, destination);
            // Keeps the landing point at least the margin of 3 inside the scene limits, so random
            // offsets cannot leave the play area.
            destination = sceneLimits.Clamp(destination, 3f);
            
            _selector.PhysicBody.Reset();
            _selector.PhysicBody.UpdateForce(jumpForce);
            _selector.FaceTo(targetTr);
            _selector.PhysicBody.OverrideGravity(gravity);
            _destinationPos = destination;
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            if (!_jumpStarted) return;
            _selector.FaceTo(_brain.GetTarget().transform);
            // The physics body is stepped while she rises or after the destination is reached.
            if (_selector.PhysicBody.CurrentSpeed.y > 0f || DestinationReached())
            {
                _selector.PhysicBody.Update(Movement.Restriction.KeepInsideClosestLimits);
            }
            // The horizontal approach at speed 30 runs every fixed step once the jump has started.
            _selector.MoveTo(_destinationPos, 30f);
        }

        public override void PerformLateUpdate()
        {
            base.PerformLateUpdate();
            // Landing needs three things: grounded, not rising and within 0.1 of the destination.
            if (_selector.IsInAir || _selector.PhysicBody.CurrentSpeed.y > 0f || !DestinationReached()) return;
            _selector.SetInvulnerable(false);
            AudioService.PlaySound("SFX_IronPinups_Boss_Jump_Land");
            _brain.OnDecisionNeeded("OnJumpFinished");
        }

        private bool DestinationReached()
        {
            return GetDistanceToTarget() < 0.1f;
        }

        private float GetDistanceToTarget()
        {
            return Vector3.Distance(_selector.Position, _destinationPos);
        }

        private void OnDrawGizmos()
        {
            if (!Active) return;
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(_selector.Position, _destinationPos);
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(_destinationPos, 0.5f);
        }
    }
}
