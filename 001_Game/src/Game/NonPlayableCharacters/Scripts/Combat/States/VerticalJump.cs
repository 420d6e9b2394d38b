/*
 * Jumps the NPC to a destination passed in the entry bundle by driving a JumpToPoint child
 * component. Initialize finds the TargetPointer and JumpToPoint children under this state's
 * transform. It then sets the jump to static mode and hands over this state's curve, clip names,
 * and land and finish callbacks. Entry places the pointer at the destination, sets the jump speed
 * from the distance, starts the jump, faces the brain's target and plays the jump sound. Fixed
 * updates and exit are forwarded to the component, landing plays a sound, and finishing asks the
 * brain for a decision.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using Services.Audio;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Scripts.Combat.States
{
    public class VerticalJump : State, IConfigurable<Selector>, IConfigurable<INpcCombatBrain>, IConfigurable<IClipAnimator>
    {
        public AnimationCurve animationCurve;
        public float movementSpeed = 5f;
        public string decisionTopicWhenJumpFinished = "JumpFinished";

        public AK.Wwise.Event jumpSound;
        public AK.Wwise.Event landSound;

        protected Selector _selector;
        private INpcCombatBrain _brain;
        private IClipAnimator _clipAnimator;

        private JumpToPoint _jumpToPoint;
        private Transform _targetPointer;

        private const string ANIMATION_PERFORM_JUMP = "Jump_Perform";
        private const string ANIMATION_LAND_JUMP = "Jump_Land";
        private const int BASE_DISTANCE_SPEED = 10;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        public void Configure(IClipAnimator dependency) { _clipAnimator = dependency; }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            _targetPointer = transform.Find("TargetPointer");

            // The children are found by name, so Initialize must run before entry. If the
            // JumpToPoint child is missing, Find returns null and GetComponent throws.
            _jumpToPoint = transform.Find("JumpToPoint").GetComponent<JumpToPoint>();
            _jumpToPoint.mode = JumpToPoint.Mode.Static;
            _jumpToPoint.jumpCurve = animationCurve;
            _jumpToPoint.jumpAnimationName = ANIMATION_PERFORM_JUMP;
            _jumpToPoint.landAnimationName = ANIMATION_LAND_JUMP;

            _jumpToPoint.onLand = OnJumpLand;
            _jumpToPoint.onFinished = OnJumpFinished;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            var destinationPosition = bundle.GetVector3();

            var distance = Vector3.Distance(_selector.Position, destinationPosition);

            // The value grows with distance. For example, a distance of 8 with movementSpeed 5
            // gives 8 × 5 / 10 = 4.
            float timeToFinishJump = distance * movementSpeed / BASE_DISTANCE_SPEED;

            _targetPointer.position = destinationPosition;

            _jumpToPoint.destinationPoint = _targetPointer;
            _jumpToPoint.speed = timeToFinishJump;
            _jumpToPoint.OnEnter(_selector, _clipAnimator);

            _selector.FaceTo(_brain.GetTarget().transform.position);

            AudioService.PlaySound(jumpSound, _selector.gameObject);
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _jumpToPoint.OnUpdate(_selector, _clipAnimator);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _jumpToPoint.OnExit(_selector, _clipAnimator);
        }

        private void OnJumpLand(Selector selector)
        {
            AudioService.PlaySound(landSound, _selector.gameObject);
        }
        private void OnJumpFinished(Selector selector)
        {
            _brain.OnDecisionNeeded(decisionTopicWhenJumpFinished);
        }
    }
}
