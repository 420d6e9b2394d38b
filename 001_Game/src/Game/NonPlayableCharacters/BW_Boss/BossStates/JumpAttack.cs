/*
 * Runs the boss's jump attack as a state that hands movement to a child JumpToPoint component and
 * tracks the phase in a small inline state machine. On entry the TargetPointer child is moved to
 * where the brain's target stands, set as the jump destination, and the jump starts together with
 * the Jumping sub-state. Each fixed update steps both the sub-state machine and JumpToPoint;
 * JumpToPoint's land callback switches to Smash and plays the land sound, and its finished
 * callback asks the brain for a decision under OnJumpAttackFinished. Animator finish and trigger
 * events are forwarded to whichever sub-state is current.
 */
using ElreZo.StateMachine;
using AK.Wwise;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using UnityEngine;

namespace Game.NonPlayableCharacters.BW_Boss.BossStates
{
    public class JumpAttack : State,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<INpcCombatBrain>
    {
        public AK.Wwise.Event landSound;
        /// <summary>
        /// Topic string handed to the brain's OnDecisionNeeded when JumpToPoint reports the jump
        /// finished.
        /// </summary>
        public const string DecisionTopicWhenEnded = "OnJumpAttackFinished";
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private INpcCombatBrain _brain;
        private JumpToPoint _jumpToPoint;
        /// <summary>
        /// Separate child transform used as the destination: PerformEnter copies the target's
        /// position into it once, so the destination stays put even if the target moves.
        /// </summary>
        private Transform _targetPointer;
        private InlineFsm _fsm;

        private const string PrepareAnimation = "JumpAttack_Prepare";
        private const string MoveAnimation = "JumpAttack_Move";
        private const string SmashAnimation = "JumpAttack_Perform";

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            // Sub-states are registered under their NAME constants, which PerformEnter and
            // OnJumpLand use to switch between them.
            _fsm = new InlineFsm();
            _fsm.AddState(new Preparing(this));
            _fsm.AddState(new Jumping(this));
            _fsm.AddState(new Smash(this));

            _targetPointer = transform.Find("TargetPointer");
            _jumpToPoint = transform.Find("JumpToPoint").GetComponent<JumpToPoint>();
            // JumpToPoint receives its clip names and the land and finish callbacks here, so they
            // are in place before PerformEnter calls its OnEnter.
            _jumpToPoint.mode = JumpToPoint.Mode.Static;
            _jumpToPoint.jumpAnimationName = MoveAnimation;
            _jumpToPoint.landAnimationName = SmashAnimation;
            _jumpToPoint.onLand = OnJumpLand;
            _jumpToPoint.onFinished = OnJumpFinished;
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clipAnimator.AddOnFinishListener(OnAnimationEnded);
            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        /// <summary>The jump lands where the target stands as it starts.</summary>
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _targetPointer.position = _brain.GetTarget().transform.position;
            _jumpToPoint.destinationPoint = _targetPointer;
            // JumpToPoint starts first; the Jumping entry action then plays the move clip.
            _jumpToPoint.OnEnter(_selector, _clipAnimator);
            _fsm.SetCurrentState(Jumping.NAME);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _fsm.Update();
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _fsm.FixedUpdate();
            // JumpToPoint is stepped in fixed update after the sub-state machine, so the land and
            // finish callbacks arrive during the physics step.
            _jumpToPoint.OnUpdate(_selector, _clipAnimator);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Exit stops JumpToPoint and clears the sub-state, so forwarded animator events find
            // no current state until the next entry.
            _jumpToPoint.OnExit(_selector, _clipAnimator);
            _fsm.UnsetState();
        }

        /// <summary>
        /// The cast assumes every registered sub-state is a JumpAttackSubState; with no current
        /// state the null-conditional call does nothing, and the same holds for the trigger handler
        /// below.
        /// </summary>
        private void OnAnimationEnded(string endedAnimation)
        {
            ((JumpAttackSubState)_fsm.CurrentState)?.OnAnimationEnded(endedAnimation);
        }

        private void OnAnimationTrigger(ref TriggerCallback trigger)
        {
            ((JumpAttackSubState)_fsm.CurrentState)?.OnAnimationTrigger(ref trigger);
        }

        private void OnJumpLand(Selector selector)
        {
            // Smash has no entry action of its own; the land clip name was given to JumpToPoint in
            // Initialize.
            _fsm.SetCurrentState(Smash.NAME);
            AudioService.PlaySound(landSound, _selector.gameObject);
        }

        private void OnJumpFinished(Selector selector)
        {
            _brain.OnDecisionNeeded(DecisionTopicWhenEnded);
        }

        /// <summary>
        /// Common base so the outer state can forward animator events to the current sub-state; all
        /// three sub-states here leave both handlers empty.
        /// </summary>
        private abstract class JumpAttackSubState : InlineFsm.State
        {
            public abstract void OnAnimationEnded(string endedAnimation);

            public abstract void OnAnimationTrigger(ref TriggerCallback trigger);
        }

        private class Preparing : JumpAttackSubState
        {
            public const string NAME = "Preparing";

            public Preparing(JumpAttack jumpAttack)
            {
                Name = NAME;
                OnEnter = fsm => { jumpAttack._clipAnimator.PlayAnimation(PrepareAnimation); };
            }

            public override void OnAnimationEnded(string endedAnimation)
            {
            }

            public override void OnAnimationTrigger(ref TriggerCallback trigger)
            {
            }
        }

        private class Jumping : JumpAttackSubState
        {
            public const string NAME = "Jumping";

            public Jumping(JumpAttack jumpAttack)
            {
                Name = NAME;
                OnEnter = fsm => { jumpAttack._clipAnimator.PlayAnimation(MoveAnimation); };
            }

            public override void OnAnimationEnded(string endedAnimation)
            {
            }

            public override void OnAnimationTrigger(ref TriggerCallback trigger)
            {
            }
        }

        private class Smash : JumpAttackSubState
        {
            public const string NAME = "Smash";

            public Smash(JumpAttack jumpAttack)
            {
                Name = NAME;
            }

            public override void OnAnimationEnded(string endedAnimation)
            {
            }

            public override void OnAnimationTrigger(ref TriggerCallback trigger)
            {
            }
        }
    }
}
