/*
 * Player state for a melee weapon attack while jumping. The jump attack animation drives it: four
 * named triggers move the weapon through preparation, transition, performed and back, each placed
 * at a matching anchor under the sprite. The window from performed to back turns on hit checks.
 * During that window, each fixed step gathers the hurt boxes overlapping the weapon's air hit box
 * and hits them, and the first success of an attack reports to the weapon and pauses play. The
 * animation's finish stops hit checks, but physics keeps updating until the state is left.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Combat.MeleeWeapons;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.MeleeWeapon
{
    public class AirAttackMeleeWeapon : ElreZo.StateMachine.State,
        IConfigurable<IClipAnimator>,
        IConfigurable<Selector>
    {
        private IClipAnimator _clipAnimator;
        private Selector _selector;
        
        private const string ANIMATION_NAME = "Weapon_Melee_Jump_Attack";
        private const string TRIGGER_MELEE_WEAPON_PREPARED = "Melee_Air_Attack_Prepared";
        private const string TRIGGER_MELEE_WEAPON_STARTED = "Melee_Air_Attack_Transition";
        private const string TRIGGER_MELEE_WEAPON_PERFORMED = "Melee_Air_Attack_Performed";
        private const string TRIGGER_MELEE_WEAPON_BACK = "Melee_Air_Attack_Back";

        private bool _checkHit;
        private bool _alreadyHit;
        /// <summary>
        /// Overlaps are written into this reused buffer, so one step can store at most 15 results.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[15];
        private HitDescriptor _hitDescriptor;
        
        private Transform _preparedAnchor;
        private Transform _startedAnchor;
        private Transform _performedAnchor;
        private Transform _attackBarAnchor;

        private bool _animationFinished;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // Listeners are added once per Configure; both handlers filter out callbacks from
            // other animations.
            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
            _clipAnimator.AddOnFinishListener(OnAnimationFinished);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            // Anchors are read once from the sprite's MeleeWeaponAnchors/Jumping children; their
            // local positions place the weapon for each attack part.
            var jumpingAnchors = _selector.spriteTr.Find("MeleeWeaponAnchors/Jumping");
            _preparedAnchor = jumpingAnchors.Find("Preparation");
            _startedAnchor = jumpingAnchors.Find("Transition");
            _performedAnchor = jumpingAnchors.Find("Performed");
            _attackBarAnchor = jumpingAnchors.Find("Back");
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            // The flags reset on every entry, so a new attack starts without hit checks and can
            // report its first hit again.
            _checkHit = false;
            _clipAnimator.PlayAnimation(ANIMATION_NAME);
            // Fetched fresh on each entry from the weapon currently held.
            _hitDescriptor = _selector.MeleeWeapon.GetHitDescriptorFor(_selector);
            _alreadyHit = false;
            _animationFinished = false;
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();

            // Runs before the early returns, so movement keeps within limits even after the
            // animation ends.
            _selector.PhysicBody.Update(Game.Combat.Movement.Restriction.KeepInsideClosestLimits);

            if (_animationFinished)
            {
                return;
            }
            
            // Hits are checked only between the Performed and Back triggers, and only while a
            // weapon is held.
            if (!_checkHit || !_selector.MeleeWeapon.IsPresent)
            {
                return;
            }

            var options = CollisionOptions.Default;
            options.maxYDifference = 1;
            var overlappingHits = HitBox.OverlappingHurtBoxesFor(_selector.MeleeWeapon.airAttackHitBox, _selector,
                _hits, options);

            if (overlappingHits == 0)
            {
                return;
            }

            // Walks the results from last to first; for 3 overlaps it hits indexes 2, 1 and 0.
            for (var i = overlappingHits - 1; i >= 0; i--)
            {
                _hitDescriptor.hitPosition = _hits[i].point;
                var hitResult = _hits[i].collider.GetComponent<HitReceiver>().Hit(_hitDescriptor);

                if (hitResult.success)
                {
                    // Only the first successful hit of the attack reports to the weapon and
                    // pauses; the strong hit effect spawns for every success.
                    if (!_alreadyHit)
                    {
                        _alreadyHit = true;
                        _selector.MeleeWeapon.OnHitSomething(IMeleeWeapon.HitReceiverType.Enemy,
                            hitResult.deathAfterHit);
                        _selector.PerformPause(_hitDescriptor.hitPauseTime);
                    }

                    Game.Combat.Selectors.Pools.Effects.StrongHits.SpawnRandomAt(_hitDescriptor.hitPosition, _selector.Position.y,
                        _selector.FacingDir);
                }

                // Checked after each hit and again after the loop, where a broken weapon is
                // detached.
                if (_selector.MeleeWeapon.IsBroken)
                {
                    _selector.ReleaseMeleeWeapon();
                }
            }

            if (_selector.MeleeWeapon.IsBroken)
            {
                _selector.MeleeWeapon.Detach();
            }
        }

        private void OnAnimationTrigger(ref TriggerCallback trigger)
        {
            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this,
                ANIMATION_NAME, trigger.animationName))
            {
                return;
            }
            
            var intValue = trigger.intValue;

            // The trigger's intValue is passed to the weapon along with each part.
            if (trigger.strValue == TRIGGER_MELEE_WEAPON_PREPARED)
            {
                _selector.MeleeWeapon.OnAirAttack(_preparedAnchor.localPosition,
                    Game.Combat.MeleeWeapons.MeleeWeapon.AttackPart.Preparation, intValue);
            }
            else if (trigger.strValue == TRIGGER_MELEE_WEAPON_STARTED)
            {
                _selector.MeleeWeapon.OnAirAttack(_startedAnchor.localPosition, Game.Combat.MeleeWeapons.MeleeWeapon.AttackPart.Transition,
                    intValue);
            }
            else if (trigger.strValue == TRIGGER_MELEE_WEAPON_PERFORMED)
            {
                // Opens the hit window; the Back trigger closes it.
                _checkHit = true;
                _selector.MeleeWeapon.OnAirAttack(_performedAnchor.localPosition,
                    Game.Combat.MeleeWeapons.MeleeWeapon.AttackPart.Performed, intValue);
            }
            else if (trigger.strValue == TRIGGER_MELEE_WEAPON_BACK)
            {
                _checkHit = false;
                _selector.MeleeWeapon.OnAirAttack(_attackBarAnchor.localPosition, Game.Combat.MeleeWeapons.MeleeWeapon.AttackPart.Back,
                    intValue);
            }
        }

        private void OnAnimationFinished(string finishedAnimation)
        {
            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this,
                ANIMATION_NAME, finishedAnimation))
            {
                return;
            }
            
            _animationFinished = true;
        }
    }
}
