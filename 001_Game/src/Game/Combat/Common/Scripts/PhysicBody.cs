/*
 * Moves a character with simple hand-rolled physics. Horizontal speed moves the root transform
 * through Movement.MoveToDirection, while vertical speed changes only the sprite's local height
 * above the root, which keeps airborne height apart from ground position. Callers set or add
 * speed, may override gravity and friction, and call Update once per fixed step. Pause stops
 * integration without clearing speed.
 */
using Game.Combat.Common.Extensions;
using UnityEngine;

namespace Game.Combat.Common.Scripts
{
    public class PhysicBody
    {
        public const float GravityForce = 40;
        public const float FrictionRatio = 0.99f;

        private readonly Transform _rootTr;
        private readonly Transform _spriteTr;
        private Vector2 _currentSpeed;
        private bool _alreadyHitGround;
        private float _currentGravity;
        private float _frictionRatio;

        public bool IsPaused { get; private set; }
        public Vector2 CurrentSpeed => _currentSpeed;
        public float CurrentGravity => _currentGravity;
        /// <summary>
        /// Mathf.Sign returns 1 for zero, so a stopped body reports 1.
        /// </summary>
        public int CurrentHorizontalDirection => (int)Mathf.Sign(CurrentSpeed.x);

        public PhysicBody(Selector characterSelector)
        {
            _rootTr = characterSelector.Transform;
            _spriteTr = characterSelector.spriteTr.transform;
            _currentGravity = GravityForce;
            _frictionRatio = FrictionRatio;
        }

        public PhysicBody(Transform rootTr, Transform spriteTr)
        {
            _rootTr = rootTr;
            _spriteTr = spriteTr;
            _currentGravity = GravityForce;
            _frictionRatio = FrictionRatio;
        }

        public void Reset()
        {
            _currentSpeed = Vector2.zero;
            ResetGravity();
            ResetFrictionRatio();
        }

        public void OverrideGravity(float newGravity)
        {
            _currentGravity = newGravity;
        }

        public void OverrideFrictionRatio(float newRatio)
        {
            _frictionRatio = newRatio;
        }

        public void ResetGravity()
        {
            _currentGravity = GravityForce;
        }

        public void ResetFrictionRatio()
        {
            _frictionRatio = FrictionRatio;
        }

        public void AddSpeed(Vector2 speed)
        {
            _currentSpeed += speed;
        }

        public void FlipHorizontalForce(float multiplier = 1f)
        {
            // The multiplier's sign is ignored: speed 4 with multiplier 0.5 becomes -2.
            _currentSpeed.x *= -Mathf.Abs(multiplier);
        }

        public void UpdateForce(Vector2 speed)
        {
            _currentSpeed = speed;
        }

        public void UpdateVerticalForce(float force)
        {
            _currentSpeed.y = force;
        }

        public void UpdateHorizontalForce(float force)
        {
            _currentSpeed.x = force;
        }

        public void Update(Movement.Restriction movementRestriction = Movement.Restriction.KeepInsideClosestLimits)
        {
            if (IsPaused) return;
            ApplyForces(movementRestriction);
        }

        public void Pause()
        {
            IsPaused = true;
        }

        public void Resume()
        {
            IsPaused = false;
        }

        private void ApplyForces(Movement.Restriction movementRestriction)
        {
            Movement.MoveToDirection(_rootTr, new Vector2(Mathf.Sign(_currentSpeed.x), 0),
                Mathf.Abs(_currentSpeed.x), movementRestriction);
            // Always steps by fixedDeltaTime, so Update should be called from fixed-step updates.
            // Called once per rendered frame, it would integrate at the wrong rate.
            float delta = Time.fixedDeltaTime;
            var assPos = _spriteTr.localPosition;
            // Sprite height is clamped at 0, the ground level. Vertical speed is not cleared on
            // landing.
            assPos.y = Mathf.Max(0, assPos.y + _currentSpeed.y * delta);
            _spriteTr.localPosition = assPos;

            float deltaForce = _currentGravity * delta;
            // Example with default gravity 40 and a step of 0.02: a speed.y of 10 lifts the sprite
            // 0.2 and drops to 9.2. Fall speed is capped at -60, which is -gravity - 20.
            _currentSpeed.y = Mathf.Max(-_currentGravity - 20, _currentSpeed.y - deltaForce);
            // Friction scales x by 1 - 0.99 * delta each step; with a delta of 0.02 that keeps
            // 98.02% of the speed.
            _currentSpeed.x *= 1 - _frictionRatio * delta;
        }
    }
}
