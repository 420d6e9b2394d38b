/*
 * Plays the boss's melee punch and applies its damage on a named animation event. Entry clears the
 * success flag and plays the EnergyPunch clip, at double frame rate with a faster sound in rage
 * mode. When the animator fires the MeleeAttack trigger, the hit box found under that name is
 * tested against hurt boxes, and the first overlap takes the damage as a horizontal push in the
 * facing direction. When the clip finishes, the melee attack director is told whether anything was
 * hit. Both Configure(IClipAnimator) and Configure(Selector) must run before entry.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States.MeleeAttackStates
{
    public class Attacking : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<IMeleeAttackDirector>
    {
        private const string ANIMATION_EVENT_NAME = "MeleeAttack";
        
        public int damage = 10;

        /// <summary>
        /// One slot means a punch hits at most one target, even when several hurt boxes overlap.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[1];

        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private IClip _clip;
        private IMeleeAttackDirector _meleeAttackDirector;
        private BoxCollider2D _hitBox;
        private bool _attackSuccess;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clip = _clipAnimator.GetClipByName("EnergyPunch");
            _clipAnimator.AddTriggerListener(OnAnimationEvent);
            _clipAnimator.AddOnFinishListener(OnAnimationFinished);
        }

        public void Configure(IMeleeAttackDirector dependency)
        {
            _meleeAttackDirector = dependency;
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            _hitBox = _selector.FindCollider(ANIMATION_EVENT_NAME).GetComponent<BoxCollider2D>();
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Reset on each entry, so a miss after an earlier hit reports false.
            _attackSuccess = false;
            if (RussianBossCombatFSM.IsInRageMode())
            {
                AudioService.PlaySound("SFX_Russian_Smash_FAST");
                _clipAnimator.PlayAnimation(_clip, fps: _clip.Fps * 2);
            }
            else
            {
                AudioService.PlaySound("SFX_Russian_Smash");
                _clipAnimator.PlayAnimation(_clip);
            }
        }

        private void OnAnimationEvent(int frameNumber, string stringValue, int intValue, float floatValue)
        {
            // The same event name also locates the hit box collider in Configure(Selector).
            if (stringValue != ANIMATION_EVENT_NAME)
                return;
            // The same clip may be played by other states; only react while this state is active.
            if (!this.ShouldAnimationCallbackBeProcessed(_clip.Name, _clip.Name))
                return;
           
            var options = new CollisionOptions
            {
                maxYDifference = 5f
            };
            
            int total = HitBox.OverlappingHurtBoxesFor(_hitBox, _selector, _hits, options);
            // Kept for OnAnimationFinished, which passes it to the director when the clip ends.
            _attackSuccess = total > 0;

            if (!_attackSuccess)
                return;

            var hit = _hits[0];
            var attackId = AttackRegistry.GenerateAttackId(name);
            var desc = new HitDescriptor(attackId, damage, _selector.FacingDir, false, false, hit.point, _selector.Transform, HitDescriptor.HitForces.HORIZONTAL);
            hit.collider.GetComponent<HitReceiver>().Hit(desc);
        }

        private void OnAnimationFinished(string animationName)
        {
            if (!this.ShouldAnimationCallbackBeProcessed(_clip.Name, animationName))
                return;
            _meleeAttackDirector.OnAttackDone(_attackSuccess);
        }
    }
}
