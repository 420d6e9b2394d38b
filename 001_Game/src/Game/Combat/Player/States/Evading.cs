/*
 * A nested state machine for evasive moves. On enter it reads a Direction from the bundle, moves
 * the melee weapon to the evading anchor, disables hits and activates the matching child state.
 * Each Configure forwards its dependency to the whole child hierarchy; the Selector overload also
 * caches the anchor transform. When a child that accepts a dash listener is added, it gets this
 * machine as its listener, so a finished dash sends the enclosing machine to Idle. Exit re-enables
 * hits and clears the active child.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Common.States;
using Game.Events;
using Game.Player;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.GhostSprite;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
    public class Evading : StateMachineMB, IConfigurable<IClipAnimator>, IConfigurable<Game.Events.Land>, IConfigurable<InputWrapper>,
        IConfigurable<Selector>, IConfigurable<GhostTrail>, IDashListener
    {
        /// <summary>
        /// The bundle carries the direction as an int, so values follow declaration order: UP is 0
        /// and DIAGONAL_DOWN is 5.
        /// </summary>
        public enum Direction
        {
            UP,
            DOWN,
            BACK,
            FORWARD,
            DIAGONAL_UP,
            DIAGONAL_DOWN
        }
        
        /// <summary>
        /// Child state keys passed to SetCurrentState when entering.
        /// </summary>
        private static class States
        {
            public const string BACK = "Back";
            public const string UP = "Up";
            public const string DOWN = "Down";
            public const string FORWARD = "Forward";
            public const string DIAGONAL_UP = "DiagonalUp";
            public const string DIAGONAL_DOWN = "DiagonalDown";
            public const string RECOVER = "Recover";
        }

        private PlayerSelector _selector;
        private Transform _evadeMeleeWeaponAnchorTr;
        
        public void Configure(IClipAnimator dependency)
        {
            this.ConfigureHierarchy(dependency);
        }

        public void Configure(Selector dependency)
        {
            // Configure expects a PlayerSelector; the cast throws for any other selector type.
            _selector = (PlayerSelector)dependency;
            // The anchor is found by path under the sprite, and its local position is handed to
            // the melee weapon on each enter.
            _evadeMeleeWeaponAnchorTr = _selector.spriteTr.Find("MeleeWeaponAnchors/Evading");
            this.ConfigureHierarchy(dependency);
        }

        public void Configure(InputWrapper dependency)
        {
            this.ConfigureHierarchy(dependency);
        }

        public void Configure(Game.Events.Land dependency)
        {
            this.ConfigureHierarchy(dependency);
        }

        public void Configure(GhostTrail dependency)
        {
            this.ConfigureHierarchy(dependency);
        }
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // The direction is read as the bundle's int value, so the caller must put it there.
            var direction = (Direction) bundle.GetInt();
            _selector.MeleeWeapon.OnEvade(_evadeMeleeWeaponAnchorTr.localPosition);
            _selector.HitReceiver.Disable();
            switch (direction)
            {
                case Direction.UP:
                    SetCurrentState(States.UP);
                    return;
                case Direction.DOWN:
                    SetCurrentState(States.DOWN);
                    return;
                case Direction.DIAGONAL_UP:
                    SetCurrentState(States.DIAGONAL_UP);
                    return;
                case Direction.DIAGONAL_DOWN:
                    SetCurrentState(States.DIAGONAL_DOWN);
                    return;
                case Direction.BACK:
                    SetCurrentState(States.BACK);
                    return;
                case Direction.FORWARD:
                    SetCurrentState(States.FORWARD);
                    return;
                // Values outside the enum fall back to the Back evade.
                default:
                    SetCurrentState(States.BACK);
                    return;
            }
        }

        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);
            
            // This hooks Dash children to OnDashFinished below.
            if (state is IConfigurable<IDashListener> dependantState)
            {
                dependantState.Configure(this);
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _selector.HitReceiver.Enable();
            UnsetCurrentState();
        }

        public void OnDashFinished()
        {
            // Switches the enclosing machine rather than this one, leaving the evade for Idle.
            ParentFSM.SetCurrentState("Idle");
        }
    }
}
