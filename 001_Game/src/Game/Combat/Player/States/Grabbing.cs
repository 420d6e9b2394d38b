/*
 * Grab-hold state built on the player attacking state. On enter it clamps the grabber inside the
 * scene limits and places the held receiver in front of it. While no child state runs, each update
 * handles, in order, a strong attack, turning and throwing. Turning repositions both grabber and
 * target, and the grab button starts ThrowEnemy with the receiver in a bundle. Child and target
 * callbacks end the grab through OnFinished, which clears the receiver and sends the player's
 * melee machine to Idle; exit releases any receiver still held.
 */
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Common;
using Game.Combat.Common.States;
using Game.Combat.Grabbing;
using Game.Combat.Player.States.Grab;
using Game.Player;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
    public class Grabbing : Attacking, IGrabHandler, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IGrabber
    {
        /// <summary>
        /// Target offset from the grabber: 2 units ahead along the facing and 0.01 up.
        /// </summary>
        private const float GRABBED_DELTA_DISTANCE_X = 2f;
        private const float GRABBED_DELTA_DISTANCE_Y = 0.01f;

        /// <summary>
        /// Set by GrabAttempt just before the target's Grab call.
        /// </summary>
        [Tooltip("NOT ASSIGN MANUALLY, JUST VISIBLE FOR DEBUG")]
        public HitReceiver currentHitReceiver;
        
        public State strongAttack;
        
        private bool _enemyDeathInTheMiddleOfCombo;
        private bool _thrownEnemy;
        private bool _grabbedRequestedForceExit;
        
        public override void Initialize(IState parent, Transform parentTransform)
        {
            base.Initialize(parent, parentTransform);
            // Child states that handle grabs receive this state as their IGrabHandler. Flipping
            // from input is turned off because facing is set explicitly in PerformUpdate.
            this.ConfigureHierarchy<IGrabHandler>(this);
            AllowFlipX = false;
        }

        /// <summary>
        /// Called from both Configure overloads. It runs fully only once both animator and selector
        /// are set and strongAttack is assigned, and then builds a one-attack combo for the strong
        /// attack.
        /// </summary>
        void InitializeStrongAttack()
        {
            if (_clipAnimator == null || _combatSelector == null || !strongAttack)
                return;
            
            var config = new Common.Opts()
            {
                automatic = automatic,
                triggerFirstAttack = triggerFirstAttackAutomatically,
                timeToCancelCombo = timeToCancelCombo,
                idleAnimationName = animationName,
            };
            var combo = new Combo(new []{strongAttack}, this, _combatSelector, _clipAnimator, config);
            // strongAttack's name is used to look up a GrabAttack child, which receives the
            // selector, animator and new combo.
            this.GetState<GrabAttack>(strongAttack.name)
                .Configure(_combatSelector, _clipAnimator, combo);
        }

        public void Configure(IClipAnimator dependency)
        {
            base.Configure(dependency);
            InitializeStrongAttack();
        }

        public new void Configure(Selector dependency)
        {
            base.Configure(dependency);
            InitializeStrongAttack();
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            
            _enemyDeathInTheMiddleOfCombo = false;
            _thrownEnemy = false;
            _grabbedRequestedForceExit = false;
            
            SetGrabberPosition();
            SetTargetPosition();
        }

        public override void PerformUpdate()
        {
            // Once a throw starts, all updates, including the base attack handling, stop until the
            // state is entered again.
            if (_thrownEnemy)
                return;

            base.PerformUpdate();

            // While a child attack or throw runs, it owns the input.
            if (stateMachine.currentState != null)
                return;

            if (_input.handler.strongAttackIsPressedDown)
            {
                stateMachine.SetCurrentState(strongAttack.name);
                return;
            }
            
            if (_input.IsMovingX)
            {
                if (_input.handler.isMoveRightButtonHeld)
                {
                    _combatSelector.FaceTo(1);
                }
                else
                {
                    _combatSelector.FaceTo(-1);
                }
                SetGrabberPosition();
                SetTargetPosition();
            }
            
            if (!_input.handler.grabButtonIsPressedDown)
                return;

            _thrownEnemy = true;
            var bundle = DataBundle.Create().PutObject(currentHitReceiver);
            stateMachine.SetCurrentState("ThrowEnemy", bundle);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            if (currentHitReceiver)
            {
                currentHitReceiver.Release();
            }
        }

        private void SetGrabberPosition()
        {
            var position = _combatSelector.Position;
            var limits = SceneLimits.Get(position, position, false);
            // Clamps x so the target fits beside the grabber: with limits.left at 0, any x below
            // 2.3 becomes 2.3, which is the 2-unit target offset plus a 0.3 margin. The vertical
            // margin is 0.31.
            if (position.x < limits.left + GRABBED_DELTA_DISTANCE_X + .3f)
            {
                position.x = limits.left + GRABBED_DELTA_DISTANCE_X + .3f;
            }
            else if (position.x > limits.right - GRABBED_DELTA_DISTANCE_X - .3f)
            {
                position.x = limits.right - GRABBED_DELTA_DISTANCE_X - .3f;
            }
            if(position.y > limits.top - GRABBED_DELTA_DISTANCE_Y - .3f)
            {
                
                position.y = limits.top - GRABBED_DELTA_DISTANCE_Y - .3f;
            }
            else if(position.y < limits.bottom + GRABBED_DELTA_DISTANCE_Y + .3f)
            {
                position.y = limits.bottom + GRABBED_DELTA_DISTANCE_Y + .3f;
            }
            _combatSelector.MoveTo(position, 100, Movement.Restriction.None);
        }

        private void SetTargetPosition()
        {
            var grabberPosition = _combatSelector.Transform.position;
            var facingDir = _combatSelector.FacingDir;
            var hitReceiverScale = currentHitReceiver.Transform.localScale;
            // The target's x scale becomes -facingDir, so it faces the grabber.
            hitReceiverScale.x = -facingDir;
            
             // A grabber at (5, 1) facing -1 puts the target at (3, 1.01).
             var newPosition = grabberPosition + new Vector3(GRABBED_DELTA_DISTANCE_X * facingDir, GRABBED_DELTA_DISTANCE_Y);
             currentHitReceiver.Transform.position = newPosition;
            currentHitReceiver.Transform.localScale = hitReceiverScale;
        }

        public void GrabHit(HitDescriptor hit)
        {
            // A killing hit only sets a flag; the grab ends when the current attack animation
            // finishes.
            var hitResult = currentHitReceiver.Hit(hit);
            if (hitResult.deathAfterHit)
            {
                _enemyDeathInTheMiddleOfCombo = true;
            }
        }

        public void OnAttackAnimationFinished()
        {
            // After a normal attack only the child is cleared and the grab continues; a death or a
            // requested force exit ends the grab.
            if (_enemyDeathInTheMiddleOfCombo || _grabbedRequestedForceExit)
            {
                OnFinished(true);
            }

            UnsetCurrentState();
        }

        public void OnThrownFinished()
        {
            // Released here because OnFinished clears the reference, after which PerformExit would
            // no longer release it.
            currentHitReceiver.Release();
            currentHitReceiver = null;
            OnFinished(true);
        }

        public bool OnRequestedRelease()
        {
            OnFinished(true);
            return true;
        }

        public void OnRequestForceRelease()
        {
            // With no child running, the grab ends immediately. Otherwise it is deferred to
            // OnAttackAnimationFinished, so the running attack is not cut off.
            if (stateMachine.currentState == null)
            {
                OnFinished(false);
                return;
            }
            _grabbedRequestedForceExit = true;
        }

        public Vector3 Position => _combatSelector.Position;

        /// <summary>
        /// The success argument does not change the outcome here.
        /// </summary>
        public override void OnFinished(bool success)
        {
            currentHitReceiver = null;
            ((PlayerSelector)_combatSelector).MeleeFsm.SetCurrentState(nameof(Idle));
        }
    }
}
