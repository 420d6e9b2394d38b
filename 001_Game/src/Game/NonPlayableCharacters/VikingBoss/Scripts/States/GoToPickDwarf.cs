/*
 * Runs the boss to the dwarf while it is invulnerable, hitting grounded targets in its path. It
 * picks the dwarf up once it reaches a point three units behind it. Each update moves toward that
 * point and checks the hit box; within 0.1 units it hides the dwarf and tells the brain.
 * Invulnerability is switched off again on exit.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Selector = Game.Combat.Selector;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.States {
    public class GoToPickDwarf : State, IConfigurable<Selector>, IConfigurable<Brain>,
        IConfigurable<IClipAnimator>, IConfigurable<Dwarf.Scripts.Dwarf> {
        public BoxCollider2D hitBox;
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[10];
        private Selector _selector;
        private Brain _brain;
        private IClipAnimator _clipAnimator;
        private Dwarf.Scripts.Dwarf _dwarf;
        /// <summary>
        /// Cached so the target point can be read from the dwarf's position every update.
        /// </summary>
        private Transform _dwarfTr;
        private string _attackId;

        public void Configure(Selector dependency) {
            _selector = dependency;
        }

        public void Configure(Brain dependency) {
            _brain = dependency;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
        }

        public void Configure(Dwarf.Scripts.Dwarf dependency) {
            _dwarf = dependency;
            _dwarfTr = dependency.transform;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            // Uses the component's name as the base of the attack id, generated fresh on each
            // entry, so all hits from one run share an id.
            _attackId = AttackRegistry.GenerateAttackId(name);
            _clipAnimator.PlayAnimation("ChargeWithoutDwarf");
            _brain.CheckIfNeedToPlaySound("Run_To_Pick_Dwarf");
            _selector.SetInvulnerable(true);
        }

        public override void PerformUpdate() {
            base.PerformUpdate();
            var dir = _selector.FacingDir;
            // The goal is 3 units on the side opposite the facing direction, at the dwarf's y.
            // Facing right (1) with the dwarf at x = 10 gives x = 7.
            var desiredPosition = _dwarfTr.position + new Vector3(3 * -dir, 0);
            _selector.MoveTo(desiredPosition, 40.0f, Movement.Restriction.None);
            CheckHit();

            // The state keeps running until the boss is within 0.1 units; the pick-up fires on the
            // first update inside that range.
            if (Vector3.Distance(desiredPosition, _selector.Position) > 0.1) {
                return;
            }

            _dwarf.Disable();
            _brain.OnDwarfPicked();
        }

        public override void PerformExit() {
            base.PerformExit();
            _selector.SetInvulnerable(false);
        }

        private void CheckHit() {
            var options = CollisionOptions.Default;
            options.maxYDifference = 1.0f;
            // Handles up to ten overlaps per check, with at most 1 unit of y difference.
            var hitCount = HitBox.OverlappingHurtBoxesFor(hitBox, _selector, _hits, options);
            if (hitCount == 0) {
                return;
            }

            var descriptor = new HitDescriptor(
                _attackId,
                3,
                _selector.FacingDir,
                true,
                false,
                _selector.Transform.position,
                _selector.Transform,
                new Vector2(1.0f, 0.5f),
                HitDescriptor.Type.MELEE
            ) {
                hitPauseTime = 0.5f
            };

            var success = false;
            // Every overlap is tried; airborne or refused targets are skipped without stopping the
            // loop.
            for (var i = 0; i < hitCount; i++) {
                RaycastHit2D castResult = _hits[i];
                HitReceiver receiver = castResult.collider.GetComponent<HitReceiver>();
                if (receiver.Selector.IsInAir) {
                    continue;
                }

                var result = receiver.Hit(descriptor);

                if (!result.success) {
                    continue;
                }

                success = true;
            }

            // One 0.5 s pause per check when anyone was hit, matching the descriptor's hit pause.
            if (success) {
                _selector.PerformPause(0.5f);
            }
        }
    }
}
