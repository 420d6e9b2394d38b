/*
 * Blocking state for the boxer. While active, it takes over the boxer's hit handling, absorbs the
 * first qualifying hit with a cover-hit animation, and when that animation finishes hands the hit
 * to the brain for an uppercut counter. It registers itself with the state machine on enter and
 * deregisters on exit. It asks for a new decision once TimeSinceStarted passes 2, or when the
 * target is missing or no longer nearby.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts;
using Game.NonPlayableCharacters.IP_Boxer.Scripts;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;

namespace Game.NonPlayableCharacters.IP_Boxer.States
{
    public class Cover:State,
        IBoxerHitHandler,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<global::Game.NonPlayableCharacters.IP_Boxer.Scripts.Brain>,
        IConfigurable<global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector>
    {
        private IClipAnimator _clipAnimator;
        private Selector _selector;
        private global::Game.NonPlayableCharacters.IP_Boxer.Scripts.Brain _brain;
        private global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector _targetDetector;
        /// <summary>
        /// Only the first hit during a cover plays the reaction; this is reset on every enter.
        /// </summary>
        private bool _alreadyReceivedHit;
        /// <summary>
        /// Copy of the absorbed hit with its damage zeroed, passed by ref to the brain.
        /// </summary>
        private HitDescriptor _lastHit;
        private const string COVER_HIT_ANIMATION_NAME = "CoverHit";

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // The listener stays attached across enters and exits, so OnAnimationFinished checks
            // Active.
            _clipAnimator.AddOnFinishListener(OnAnimationFinished);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(global::Game.NonPlayableCharacters.IP_Boxer.Scripts.Brain dependency)
        {
            _brain = dependency;
        }

        public void Configure(global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector dependency)
        {
            _targetDetector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation("Cover");
            _alreadyReceivedHit = false;
            _brain.stateMachineMb.RegisterHitHandler(this);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _selector.FaceTo(_brain.GetTarget().transform);
            // A decision is requested on every update for as long as this holds.
            if (_brain.GetTarget() == null || TimeSinceStarted > 2 || !_targetDetector.isNearby)
            {
                _brain.OnDecisionNeeded();
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _brain.stateMachineMb.DeRegisterHitHandler(this);
        }

        public HitResult OnHit(HitDescriptor hitDescriptor, IHitHandler originalHitHandler)
        {
            if (!Active)
            {
                originalHitHandler.OnHit(hitDescriptor);
            }
            // Hits that are already registered, or that would not affect the boxer, are reported
            // as misses.
            if (originalHitHandler.IsAttackInRegistry(hitDescriptor) ||
                false == originalHitHandler.HitWouldAffect(ref hitDescriptor))
            {
                return HitResult.False;
            }

            // Registering the attack makes later frames of the same attack fail the registry check
            // above.
            originalHitHandler.RegisterAttack(hitDescriptor);
            if (_alreadyReceivedHit)
            {
                // Later hits during the same cover count as hits but play no reaction.
                return HitResult.Hit;
            }

            _alreadyReceivedHit = true;
            _lastHit = hitDescriptor;
            // Damage is zeroed on the stored copy before the brain broadcasts it.
            _lastHit.damage = 0;
            _clipAnimator.PlayAnimation(COVER_HIT_ANIMATION_NAME);
            return HitResult.Hit;
        }

        private void OnAnimationFinished(string animationName)
        {
            if (!Active)
            {
                return;
            }
            if (animationName == COVER_HIT_ANIMATION_NAME)
            {
                // Only the cover-hit animation triggers the counter; the plain Cover animation
                // finishing is ignored.
                _brain.OnAttackWhileCover(ref _lastHit);
            }
        }
    }
}
