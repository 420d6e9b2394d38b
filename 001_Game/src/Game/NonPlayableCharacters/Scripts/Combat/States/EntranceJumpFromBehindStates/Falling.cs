/*
 * Handles the descent of a jump-from-behind entrance after Jumping, which may have drawn the
 * character behind the scenery. Entry brings it back to the front: the sprite stops reacting to
 * masks, moves to the Scenario sorting layer and the default physics layer, and the root's
 * IZIndexAdjuster is switched on again. Each physics tick advances the body, and once it is no
 * longer in the air EntranceJumpFromBehind.OnLandPositionReached is called.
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
    public class Falling : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<EntranceJumpFromBehind>
    {
        private IClipAnimator _clipAnimator;
        private Selector _selector;
        private EntranceJumpFromBehind _entranceJumpFromBehind;

        public void Configure(IClipAnimator dependency) { _clipAnimator = dependency; }
        public void Configure(Selector dependency) { _selector = dependency; }
        public void Configure(EntranceJumpFromBehind dependency) { _entranceJumpFromBehind = dependency; }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _selector.SpriteRenderer.maskInteraction = SpriteMaskInteraction.None;
            _clipAnimator.PlayAnimation("Falling");
            _selector.SpriteRenderer.sortingLayerName = "Scenario";
            _selector.spriteTr.gameObject.layer = CombatLayers.DEFAULT_INDEX;
            // This turns depth adjustment back on after Jumping turned it off when
            // sendToBackground was set.
            _selector.RootTr.GetComponent<IZIndexAdjuster>().Enable(); 
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _selector.PhysicBody.Update(Restriction.KeepInsideClosestLimits);

            if (_selector.IsInAir) return;

            _entranceJumpFromBehind.OnLandPositionReached();
        }
    }
}
