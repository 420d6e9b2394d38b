/*
 * Starts a jump-from-behind entrance by launching the character upward. Entry applies the
 * configured mask interaction and plays the falling clip. When the EntranceJumpFromBehind has
 * sendToBackground set, entry also moves the sprite to the Background sorting layer at order 0,
 * turns off the root's IZIndexAdjuster and puts the sprite on the scenario physics layer. Each
 * physics tick advances the body, and OnTopReached is reported once vertical speed is no longer
 * positive.
 */
using Game.Combat;
using Game.Combat.Common;
using static Game.Combat.Movement;
using Game.Scripts;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Scripts.Combat.States.EntranceJumpFromBehindStates
{
    public class Jumping : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<EntranceJumpFromBehind>
    {
        //set fall up force = 20

        public float jumpForce = 20;
        /// <summary>
        /// Applied to the sprite renderer on entry. Falling later sets it back to None.
        /// </summary>
        public SpriteMaskInteraction spriteMaskInteraction;

        private IClipAnimator _clipAnimator;
        private Selector _selector;
        private EntranceJumpFromBehind _entranceJumpFromBehind;

        public void Configure(IClipAnimator dependency) { _clipAnimator = dependency; }
        public void Configure(Selector dependency) { _selector = dependency; }
        public void Configure(EntranceJumpFromBehind dependency) { _entranceJumpFromBehind = dependency; }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _selector.SpriteRenderer.maskInteraction = spriteMaskInteraction;
            _clipAnimator.PlayAnimation("Falling");

            if (_entranceJumpFromBehind.sendToBackground)
            {
                _selector.SpriteRenderer.sortingLayerName = "Background";
                _selector.SpriteRenderer.sortingOrder = 0;
                _selector.RootTr.GetComponent<IZIndexAdjuster>().Disable();
                _selector.spriteTr.gameObject.layer = CombatLayers.SCENARIO_LAYER_INDEX;
            }
            _selector.PhysicBody.UpdateForce(new Vector2(0, 20f));
            
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _selector.PhysicBody.Update(Restriction.KeepInsideClosestLimits);

            // A vertical speed of exactly zero also counts as the top, so a body that gains no
            // upward speed reports on its first tick.
            if (_selector.PhysicBody.CurrentSpeed.y > 0) return;

            _entranceJumpFromBehind.OnTopReached();
        }

    }
}
