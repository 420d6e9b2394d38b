/*
 * Drives the hand's idle pose with two sine movements that share one time seed. One moves the
 * hand's transform around a base offset in x and depth, and the other bobs the sprite vertically.
 * Both are rebuilt from the serialized values by Initialize, Configure and OnValidate, but only
 * once a hand is known, and PerformUpdate steps them each frame. ReturnToTv reads the next
 * positions through the two getters to steer the hand back into this pose.
 */
using Game.Combat;
using Game.Common.Helpers;
using ElreZo.StateMachine;
using UnityEngine;

using StatesList = Game.NonPlayableCharacters.AIRS_Boss.Hand.AirsBossHand.States;
using Game.Combat.Common;

namespace Game.NonPlayableCharacters.AIRS_Boss.Hand.States
{
    public class Idle : State, IConfigurable<AirsBossHand>
    {
        [SerializeField] float _horizontalAmplitudeX = 1f;
        [SerializeField] float _horizontalFrequencyX = 0.1f;

        [SerializeField] float _depthMovementAmplitude = 0.1f;
        [SerializeField] float _depthMovementFrequency = 0.1f;

        [SerializeField] float _verticalAmplitudeY = 1f;
        [SerializeField] float _verticalFrequencyY = 0.1f;

        [SerializeField] float _timeSeed;

        [SerializeField] float _baseXDistance;
        [SerializeField] float _baseYDistance;
        [SerializeField] float _baseSpriteVerticalPosition;

        SineMovement _horizontalSineMovement;
        SineMovement _verticalSineMovement;

        AirsBossHand _hand;

        /// <summary>
        /// Builds nothing here unless Configure has already supplied the hand.
        /// </summary>
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            SetSineMovementProperties();
        }

        public void Configure(AirsBossHand dependency)
        {
            _hand = dependency;
            SetSineMovementProperties();
        }

        /// <summary>
        /// Rebuilds the movements on inspector edits so changed amplitudes and frequencies apply to
        /// the running movement.
        /// </summary>
        void OnValidate()
        {
            SetSineMovementProperties();
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _hand.PlayAnimation("Hand_Idle");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _horizontalSineMovement.Step();
            _verticalSineMovement.Step();
        }

        public Vector3 GetNextObjectPosition() => _horizontalSineMovement.GetNextPosition();
        public Vector3 GetNextSpritePosition() => _verticalSineMovement.GetNextPosition();

        private void SetSineMovementProperties()
        {
            // Initialize and OnValidate can run before Configure; with no hand yet there are no
            // transforms to move.
            if (_hand == null)
                return;

            // The depth amplitude and frequency feed the y axis of the transform's movement.
            _horizontalSineMovement = new SineMovement()
            {
                amplitudeX = _horizontalAmplitudeX,
                amplitudeY = _depthMovementAmplitude,
                frequencyX = _horizontalFrequencyX,
                frequencyY = _depthMovementFrequency,
                baseXPos = _baseXDistance,
                baseYPos = _baseYDistance,
                target = _hand.transform,
                timeSeed = _timeSeed,
                mode = SineMovement.Mode.ABSOLUTE,
            };

            // Zero x amplitude and frequency leave only vertical motion, applied to the sprite
            // instead of the hand's transform.
            _verticalSineMovement = new SineMovement()
            {
                amplitudeX = 0f,
                amplitudeY = _verticalAmplitudeY,
                frequencyX = 0f,
                frequencyY = _verticalFrequencyY,
                baseXPos = 0f,
                baseYPos = _baseSpriteVerticalPosition,
                target = _hand.SpriteTr,

                timeSeed = _timeSeed,
                mode = SineMovement.Mode.ABSOLUTE,
            };
        }
    }
}
