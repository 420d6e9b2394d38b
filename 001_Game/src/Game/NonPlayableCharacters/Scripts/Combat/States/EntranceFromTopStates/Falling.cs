using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.Generic;
using static Game.Combat.Movement;
using Game.Scripts;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Scripts.Combat.States.EntranceFromTopStates
{
    /// <summary>
    /// First phase of the entrance from the top: places the enemy above the screen and drops it
    /// with stronger gravity.
    /// </summary>
    public class Falling : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<EntranceFromTop>
    {
        private IClipAnimator _animator;
        private Selector _selector;
        private EntranceFromTop _entranceFromTop;

        public void Configure(IClipAnimator dependency) { _animator = dependency; }
        public void Configure(Selector dependency) { _selector = dependency; }
        public void Configure(EntranceFromTop dependency) { _entranceFromTop = dependency; }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            // Gravity 60 shortens the drop from above the screen.
            _selector.PhysicBody.OverrideGravity(60);

            var bounds = ScreenBounds.Get(true);

            // Lifts the sprite to 5 units above the top of the screen, whatever its height was, so
            // the fall starts out of view.
            _selector.TranslateInAirVertically(bounds.top - _selector.spriteTr.position.y + 5);

            // Faces the middle of the screen, where the fight is, while falling.
            _selector.FaceTo(bounds.center);

            _animator.PlayAnimation("Falling");
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _selector.PhysicBody.Update(Restriction.KeepInsideClosestLimits);

            // Landing starts when air height reaches zero or less.
            if (_selector.AirPosition > 0) return;

            _entranceFromTop.OnLandStarted();
        }
    }
}
