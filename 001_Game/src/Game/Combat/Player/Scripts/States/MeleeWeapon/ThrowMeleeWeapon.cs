/*
 * Plays the melee weapon throw clip and moves the weapon through its throw phases from that clip's
 * animation triggers. Anchor transforms under the sprite supply the weapon's local positions. The
 * prepared trigger places the weapon at the preparation anchor, and the performed trigger places
 * it at the performed anchor and then releases it through the selector. When the clip finishes,
 * the state machine returns to Idle.
 */
using Game.Combat.MeleeWeapons;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.Combat.Player.Scripts.States.MeleeWeapon
{
    public class ThrowMeleeWeapon : State, 
        IConfigurable<IClipAnimator>,
        IConfigurable<Selector>
    {
        private IClipAnimator _clipAnimator;
        private Selector _selector;

        private const string ANIMATION_NAME = "Weapon_Melee_Throw";
        private const string TRIGGER_MELEE_WEAPON_PREPARED = "Melee_Weapon_Throw_Attack_Prepared";
        private const string TRIGGER_MELEE_WEAPON_PERFORMED = "Melee_Weapon_Throw_Attack_Performed";

        private Transform _prepareAnchor;
        private Transform _performedAnchor;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // The listeners are registered once and receive callbacks for every clip; each handler
            // filters them with ShouldAnimationCallbackBeProcessed against ANIMATION_NAME.
            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
            _clipAnimator.AddOnFinishListener(OnAnimationFinished);
        }
        
        public void Configure(Selector dependency)
        {
            _selector = dependency;
            // The anchors are found once by path under the sprite, and their local positions are
            // read each time a trigger fires.
            _prepareAnchor = _selector.spriteTr.Find("MeleeWeaponAnchors/Throw/Preparation");
            _performedAnchor = _selector.spriteTr.Find("MeleeWeaponAnchors/Throw/Performed");
        }
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation(ANIMATION_NAME);
        }

        private void OnAnimationTrigger(ref TriggerCallback trigger)
        {
            if (!this.ShouldAnimationCallbackBeProcessed(ANIMATION_NAME, trigger.animationName)) return;
            
            switch (trigger.strValue)
            {
                case TRIGGER_MELEE_WEAPON_PREPARED:
                    _selector.MeleeWeapon.OnThrow(
                        _prepareAnchor.localPosition, 
                        Game.Combat.MeleeWeapons.MeleeWeapon.ThrowPhase.Preparation, 
                        false, 
                        trigger.frameIndex
                    );
                    break;
                
                case TRIGGER_MELEE_WEAPON_PERFORMED:
                    // The weapon is placed at the performed anchor first and only then released
                    // through the selector.
                    _selector.MeleeWeapon.OnThrow(
                        _performedAnchor.localPosition, 
                        Game.Combat.MeleeWeapons.MeleeWeapon.ThrowPhase.Performed, 
                        true,
                        trigger.frameIndex
                    );
                    _selector.ThrowMeleeWeapon();
                    break;
                
                // Trigger values other than the two constants are ignored.
                default:
                    break;
            }
        }

        private void OnAnimationFinished(string finishedAnimation)
        {
            if (!this.ShouldAnimationCallbackBeProcessed(ANIMATION_NAME, finishedAnimation)) return;
            
            // When the throw clip finishes, control returns to Idle through the owning state
            // machine.
            StateMachine().SetCurrentState("Idle");
        }
    }
}
