/*
 * Attack sub-machine that forwards its dependencies to its child states and runs a Combo over the
 * attacks array. Each Configure overload stores its dependency and passes it down with
 * ConfigureHierarchy; once both the selector and an animator are present, the Combo is built.
 * Entry starts the combo, every update advances it with TimeService's delta time, exit clears the
 * child state, and OnFinished reports the outcome to the brain when one is set.
 */
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.ClipAnimators;
using Entities.Services.Time;
using Game.NonPlayableCharacters.Scripts.Combat;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.States
{
    public class Attacking : StateMachineMB, IConfigurable<Selector>, IConfigurable<Components.ClipAnimator>, IConfigurable<IClipAnimator>, IConfigurable<INpcCombatBrain>, IComboHandler
    {
        
        public float timeToCancelCombo = 0.3f;
        public bool triggerFirstAttackAutomatically = true;
        public string animationName = "Idle";
        public State[] attacks;
        public bool automatic;

        protected Combo _combo;

        protected Selector _combatSelector;
        protected IClipAnimator _clipAnimator;
        protected INpcCombatBrain brain;

        public void Configure(Selector selector)
        {
            _combatSelector = selector;
        
            this.ConfigureHierarchy(selector);

            // Whichever of the selector or animator overloads runs last builds the Combo, and any
            // later call to them builds a new one.
            if (!IsFullyConfigured()) return;

            CreateCombo();
        }
    
        public void Configure(Components.ClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
        
            this.ConfigureHierarchy(clipAnimator);
        
            if (!IsFullyConfigured()) return;
        
            CreateCombo();
        }
    
        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
        
            this.ConfigureHierarchy(clipAnimator);
        
            if (!IsFullyConfigured()) return;
            
            CreateCombo();
        }
        
        /// <summary>
        /// The brain is optional here: it is not part of IsFullyConfigured and OnFinished skips it
        /// when null.
        /// </summary>
        public void Configure(INpcCombatBrain npcBrain)
        {
            brain = npcBrain;
            this.ConfigureHierarchy(brain);
        }
    
        private bool IsFullyConfigured()
        {
            return _combatSelector != null && _clipAnimator != null;
        
        }

        private void CreateCombo()
        {
            var opts = new Opts
            {
                automatic = automatic,
                triggerFirstAttack = triggerFirstAttackAutomatically,
                timeToCancelCombo = timeToCancelCombo,
                idleAnimationName = animationName
            };
            _combo = new Combo(attacks, this, _combatSelector, _clipAnimator, opts);
        
            // Children implementing IConfigurable<Selector> receive the selector again after the
            // Combo exists, even if ConfigureHierarchy already delivered it.
            foreach (var state in stateMachine.machineStates)
            {
                if (state.Value is IConfigurable<Selector> selectorConfigurationState)
                {
                    selectorConfigurationState.Configure(_combatSelector);
                }
            
            }
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Requires the Combo, so the selector and an animator must both have been configured
            // before the first entry.
            _combo.Start();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _combo.Update(TimeService.DeltaTime);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            UnsetCurrentState();
        }

        public virtual void OnFinished(bool success)
        {
            brain?.OnAttackFinished(name, success);
        }

        public void SetAttack(State attackState)
        {
            // Switches the child state by the given state's name.
            SetCurrentState(attackState.name);
        }
    }
}
