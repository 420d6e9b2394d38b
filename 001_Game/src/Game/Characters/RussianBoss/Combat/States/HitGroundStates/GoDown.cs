/*
 * Drops the boss sprite straight down onto its shadow and resolves the impact. Entry aligns the
 * sprite's x with the shadow and lowers its sort order. Each update moves the sprite toward the
 * shadow. Once within 0.2 units, the slam re-centres the hierarchy, shakes the camera, tries to
 * hit the first overlapping hurt box, plays the impact clip, and tells both the hit-ground
 * director and the boss events.
 */
using Game.Characters.RussianBoss.Combat.Scripts;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Player;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States.HitGroundStates {
    public class GoDown : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<IHitGroundDirector>, IConfigurable<IRussianBossEvents> {
        /// <summary>
        /// Damage passed in the hit descriptor.
        /// </summary>
        public int damage = 5;
        private Transform _target;

        private Selector _selector;
        private IHitGroundDirector _hitGroundDirector;
        private IClipAnimator _clipAnimator;
        private IClip _goDownClip;
        private IClip _hitGroundClip;
        private IRussianBossEvents _events;
        private BoxCollider2D _hitBox;
        /// <summary>
        /// Buffer for overlap results; only its first entry is read.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[2];
        /// <summary>
        /// Loose y limit for the overlap query. The real depth check against the shadow's y follows
        /// in CheckTargetCollision.
        /// </summary>
        private readonly CollisionOptions _airHitCollisionOptions = new CollisionOptions { maxYDifference = 30 };
        private const int SORTING_LAYER_DELTA_WHILE_GOING_DOWN = -5;
        private string _attackId;

        public void Configure(Selector dependency) {
            _selector = dependency;
            _hitBox = _selector.FindCollider("HitGround").GetComponent<BoxCollider2D>();
        }

        public void Configure(IHitGroundDirector dependency) {
            _hitGroundDirector = dependency;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
            _goDownClip = _clipAnimator.GetClipByName("JumpDown");
            _hitGroundClip = _clipAnimator.GetClipByName("HitGround");
        }

        public void Configure(IRussianBossEvents dependency) {
            _events = dependency;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            
            _selector.Shadow.SetAlpha(1);
            _target = _selector.Shadow.transform;
            _clipAnimator.PlayAnimation(_goDownClip);
            _selector.spriteTr.GetComponent<ZIndexSingle>().delta = SORTING_LAYER_DELTA_WHILE_GOING_DOWN;
            // A fresh attack id for each drop keeps this hit separate from earlier ones.
            _attackId = AttackRegistry.GenerateAttackId(name);

            Transform spriteTr = _selector.spriteTr;
            // Only x is copied, so the descent that follows is vertical.
            Vector3 spritePos = spriteTr.position;
            spritePos.x = _selector.Shadow.transform.position.x;
            spriteTr.position = spritePos;
        }

        public override void PerformUpdate() {
            base.PerformUpdate();

            Transform selectorTr = _selector.spriteTr;
            // Speed grows by 10 per rage level, for example 70 at level 2.
            Movement.MoveTo(selectorTr, _target.position, 50 + 10 * RussianBossCombatFSM.RageLevel);

            if (Movement.IsNear(selectorTr, _target, .2f)) {
                HitGround();
            }
        }

        private bool CheckTargetCollision() {
            // Returns true only when a target overlaps the hit box, stands within one unit of the
            // shadow's y, and accepts the hit.
            int overlapping = HitBox.OverlappingHurtBoxesFor(_hitBox, _selector, _hits, _airHitCollisionOptions);
            if (overlapping == 0)
                return false;

            var target = _hits[0].collider.GetComponent<HitReceiver>();
            bool aligned = Game.Common.MathUtil.AreYAligned(target.Transform.position.y, _selector.Shadow.transform.position.y, 1f);
            if (!aligned)
                return false;
            
            // The direction is +1 when the target is right of this state's object and -1 when it
            // is left.
            var hitDirection = (int)Mathf.Sign(_hits[0].transform.position.x - _objectTr.position.x);
            return target.Hit(new HitDescriptor(_attackId, damage, hitDirection, true, false, _hits[0].point, _selector.Transform, HitDescriptor.HitForces.HORIZONTAL)).success;
        }

        private void HitGround() {
            ResetComponentPositions();
            Feedback.ShakeCamera();
            if (CheckTargetCollision()) {
                // The short time pause only follows a hit the target accepted.
                Feedback.PauseTime(.3f);
            }
            _clipAnimator.PlayAnimation(_hitGroundClip);
            _hitGroundDirector.OnGroundHit();
            _events.OnGroundHit(_selector.Transform.position);
        }

        /// <summary>
        /// Reads the sprite's world position first, zeros the sprite and shadow local offsets, then
        /// moves the root there. The root ends where the sprite landed with its children back on
        /// it, so these steps must stay in this order.
        /// </summary>
        private void ResetComponentPositions() {
            Transform selectorTr = _selector.spriteTr;
            Vector3 posSelector = selectorTr.position;
            selectorTr.localPosition = Vector3.zero;
            _selector.Shadow.transform.localPosition = Vector3.zero;
            _selector.Transform.position = posSelector;
            _selector.Shadow.SetMimicStatus(true);
        }

        public override void PerformExit() {
            base.PerformExit();
            // Restores the default sort offset that was changed on entry.
            _selector.spriteTr.GetComponent<ZIndexSingle>().delta = 0;
        }
    }
}
