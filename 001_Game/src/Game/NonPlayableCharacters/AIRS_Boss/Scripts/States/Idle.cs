/*
 * Moves the boss body while idle along a sine movement in x and y on the selector's transform, and
 * plays the Idle animation on entry. The movement is rebuilt whenever its parameters change and is
 * stepped each frame.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Common.Helpers;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Boss.Scripts.States
{
    public class Idle : State, IConfigurable<Selector>
    {
        [SerializeField] float _amplitudeY = 1f;
        [SerializeField] float _frequencyY = .1f;

        [SerializeField] float _amplitudeX = 1f;
        [SerializeField] float _frequencyX = .1f;

        [SerializeField] float _baseYPos;

        Selector _selector;

        int _movementDirection = -1;
        float _startingXPos;
        public SineMovement _sineMovement;

        void OnValidate()
        {
            SetSineMovementProperties();
        }

        /// <summary>
        /// Replaces the SineMovement with a new instance built from the new frequencies, keeping
        /// the serialized amplitudes.
        /// </summary>
        public void UpdateParams(float frequencyX, float frequencyY)
        {
            _frequencyX = frequencyX;
            _frequencyY = frequencyY;
            SetSineMovementProperties();
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            _startingXPos = _selector.Position.x;
            SetSineMovementProperties();
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _selector.SpriteAnimator.Play("Idle");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _sineMovement.Step();
        }

        public Vector3 GetNextObjectPosition() => _sineMovement.GetNextPosition();

        private void SetSineMovementProperties()
        {
            // OnValidate can run before Configure; without a selector there is no transform to
            // move.
            if (_selector == null)
                return;

            _sineMovement = new SineMovement()
            {
                amplitudeX = _amplitudeX,
                amplitudeY = _amplitudeY,
                frequencyX = _frequencyX,
                frequencyY = _frequencyY,
                baseXPos = 0f,
                baseYPos = _baseYPos,
                target = _selector.Transform
            };
        }
    }
}
