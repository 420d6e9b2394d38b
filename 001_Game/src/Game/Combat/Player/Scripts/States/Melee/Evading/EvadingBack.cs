/*
 * Runs the backward evade as a nested state machine that starts in its dashing child and can
 * switch to a dash attack. On entry it can spawn a ghost trail from the player's sprite renderer.
 * While it runs, an attack press raises a dodge event behind the player and moves to the
 * dash-attack child. On exit the trail is deactivated. Most dependencies are kept and also
 * forwarded to the children.
 */
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Common;
using Game.Combat.Player.States;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.GhostSprite;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.Melee.Evading
{
    public class EvadingBack : StateMachineMB, 
        IConfigurable<InputWrapper>,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<IDashListener>,
        IConfigurable<Dodge>,
        IConfigurable<GhostTrail>
    {
        private static class States
        {
            public const string DASHING = "Dashing";
            public const string DASHING_ATTACK = "DashAttack";
        }

        public bool ghostTrailEnabled;
        public Color ghostTrailFadeColor = Color.white;
        
        private InputWrapper _input;
        private Dodge _dodgeEvent;
        private Selector _selector;
        private GhostTrail _ghostTrail;
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            // The trail is spawned only when ghostTrailEnabled is set, with its numeric arguments
            // passed as authored.
            if (ghostTrailEnabled)
            {
                _ghostTrail.SpawnWith(
                    _selector.SpriteRenderer,
                    0.05f,
                    ghostTrailFadeColor,
                    0.01f,
                    0.3f
                );
            }
            
            SetCurrentState(States.DASHING);
        }

        public override void PerformUpdate()
        {
            // Input is checked before the base update, so on the press frame the current child is
            // not updated. The check runs whichever child is current.
            if (_input.handler.attackButtonIsPressedDown)
            {
                var facingDir = _selector.FacingDir;
                // The dodge position is 1.5 units opposite the facing direction: facing right (1)
                // at x = 4 gives x = 2.5.
                var position = _selector.Transform.position + new Vector3(1.5f * -facingDir, 0f);
                
                _dodgeEvent.SetProperties(position, facingDir);
                EventQueue.instance.NotifyEvent("Character_Dodge", _dodgeEvent);

                SetCurrentState(States.DASHING_ATTACK);
                return;
            }
            
            base.PerformUpdate();
        }
        
        public override void PerformExit()
        {
            base.PerformExit();
            UnsetCurrentState();
            // Runs on every exit, whether or not a trail was spawned.
            _ghostTrail.Deactivate();
        }

        public void Configure(InputWrapper dependency)
        {
            _input = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(IClipAnimator dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(IDashListener dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(Dodge dependency)
        {
            _dodgeEvent = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(GhostTrail dependency)
        {
            // The trail is only stored here and is not forwarded to the children.
            _ghostTrail = dependency;
        }
    }
}
