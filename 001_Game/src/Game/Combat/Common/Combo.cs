/*
 * Runs a sequence of attack states as one combo. TriggerAttack hands the current State to an
 * IComboHandler, and each attack state, configured with this object as its IHitHandler, reports
 * back through OnAttackWithHit or OnAttackWithoutHit. A hit moves on to the next attack and
 * restarts the cancel timer. Update ends the combo once the timer reaches opts.timeToCancelCombo
 * between attacks or no attacks remain, and in automatic mode it fires the next attack itself. The
 * handler's OnFinished gets true when the last attack lands with a hit, from OnAttackWithHit.
 */
using Game.Combat.Common.States;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;

namespace Game.Combat.Common
{
    public class Combo : IHitHandler
    {
        private const string DEFAULT_IDLE_ANIMATION_NAME = "Idle";
        
        private readonly State[] _attacks;
        private readonly IComboHandler _comboHandler;
        private readonly Selector _selector;
        private readonly IClipAnimator _clipAnimator;

        private float _accumulatedTime;
        private int _currentComboAttack;
        private readonly IClip _clip;
        private readonly Opts _opts;

        public Combo(State[] attacks, IComboHandler comboHandler, 
            Selector selector, IClipAnimator clipAnimator, Opts opts)
        {
            this._attacks = attacks;
            this._comboHandler = comboHandler;
            this._opts = opts;
            _selector = selector;
            _clipAnimator = clipAnimator;
            // An empty idleAnimationName falls back to "Idle". The clip is resolved once here, and
            // Start plays it when the first attack isn't triggered right away.
            var animation = opts.idleAnimationName.Equals(string.Empty) ? DEFAULT_IDLE_ANIMATION_NAME : 
                opts.idleAnimationName;
            
            _clip = _clipAnimator.GetClipByName(animation);
            ConfigureAttacks();
        }

        public bool IsAttacking { get; private set; }
        
        private void ConfigureAttacks()
        {
            foreach (var attack in _attacks)
            {
                if (attack is States.Attack.Attack.IAttackState attackState)
                {
                    attackState.Configure(_selector, _clipAnimator, this);
                }
            }
        }

        public void Start()
        {
            Reset();

            if(_opts.triggerFirstAttack)
            {
                TriggerAttack();
            }
            else
            {
                _clipAnimator.PlayAnimation(_clip);
            }
        }

        public void Update(float deltaTime)
        {
            // Computed before the IsAttacking check but only acted on between attacks. For
            // example, with timeToCancelCombo 0.5 and a deltaTime of 0.1, the counter reaches
            // about 0.5 after five idle updates and the sixth finishes the combo.
            var shouldFinish = _accumulatedTime >= _opts.timeToCancelCombo || AllAttacksFinished();
            
            if (IsAttacking) return;
            
            if (shouldFinish)
            {
                Finish(false);
                return;
            }

            if (_opts.automatic) TriggerAttack();
            
            // Time accumulates only while no attack is running, so a long attack animation doesn't
            // use up the window for the next input.
            _accumulatedTime += deltaTime;

        }

        public void TriggerAttack()
        {
            if (IsAttacking) return;
            
            IsAttacking = true;
            _comboHandler.SetAttack(_attacks[_currentComboAttack]);
        }

        private void Finish(bool success)
        {
            _comboHandler.OnFinished(success);
        }

        private void Reset()
        {
            IsAttacking = false;
            _accumulatedTime = 0;
            _currentComboAttack = 0;
        }

        private bool AllAttacksFinished()
        {
            // True once the index passes the last attack; with three attacks it becomes true at
            // index 3. An empty array makes it true at once.
            return _currentComboAttack > _attacks.Length - 1;
        }

        public void OnAttackWithHit()
        {
            IsAttacking = false;
            _currentComboAttack++;
            _accumulatedTime = 0;
            
            if (AllAttacksFinished())
            {
                Finish(true);
            }
            
        }

        public void OnAttackWithoutHit()
        {
            if (_opts.automatic)
            {
                OnAutomaticAttackWithoutHit();
                return;
            }
            
            IsAttacking = false;
            // In manual mode, a miss ends the combo as a failure and rewinds it to the first
            // attack.
            Reset();
            Finish(false);
        }
        
        private void OnAutomaticAttackWithoutHit()
        {
            IsAttacking = false;
            _currentComboAttack++;
            _accumulatedTime = 0;
            
            if (AllAttacksFinished())
            {
                Finish(false);
            }
        }
    }
}
