/*
 * Moves a transform along its local Y like a thrown body: the constructor and Reset load the
 * launch force, and each Update call lifts the target by that force over the scaled frame time,
 * drains gravity from the force, and returns true once the target has landed.
 */
using UnityEngine;

namespace Game.Combat.Common.Behaviours
{
    public struct GravityMovement
    {
        private readonly float _forceToApply;
        private float _currentForce;
        private readonly float _gravityForce;
        private readonly Transform _target;

        public GravityMovement(float forceToApply, float gravityForce, Transform target)
        {
            _forceToApply = forceToApply;
            _currentForce = forceToApply;
            _gravityForce = gravityForce;
            _target = target;
        }

        public void Reset()
        {
            _currentForce = _forceToApply;
        }

        public bool Update()
        {
            var directionVector = new Vector3(0, _currentForce * Time.deltaTime * Time.timeScale);
            
            var position = _target.localPosition;
            // X and Z are overwritten with zero, and Y is clamped so the target never sinks below
            // its parent's origin.
            position = new Vector3(0, Mathf.Max(0, position.y + directionVector.y));
            
            _target.localPosition = position;
            
            _currentForce -= _gravityForce * 6 * Time.deltaTime * Time.timeScale;
            return _currentForce <= 0 && position.y <= 0;
        }
    }
}
