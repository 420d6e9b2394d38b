/*
 * Walks the boss toward a point two units beside the player and tells the melee-attack director
 * once within 0.2 units. The target is read on each entry and the destination is recomputed every
 * update, so the boss follows a moving player. Each time the walk animation finishes while this
 * state is active, a step event and footstep sound fire.
 */
using Game.Characters.RussianBoss.Combat.Scripts;
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States.MeleeAttackStates {
    public class FollowingTarget : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<IRussianBossEvents>,IConfigurable<IMeleeAttackDirector> {

        private Transform _target;
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private IClip _clip;
        private IMeleeAttackDirector _meleeAttackDirector;
        private IRussianBossEvents _events;
        private Transform _transform;

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            // Cached for the step callback, which reads the first child's position.
            _transform = transform;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            
            _target = SelectorsManager.Player.transform;
            _clipAnimator.PlayAnimation(_clip);
        }

        public override void PerformUpdate() {
            base.PerformUpdate();

            // The 2-unit x offset takes its sign from Facing.GetRelativeFacingDir, so the boss
            // stops beside the player rather than on top.
            var displacement = new Vector3(2f * Facing.GetRelativeFacingDir(_selector.Transform, _target), 0);
            Vector3 destinationPos = _target.position + displacement;
            // Speed is 10 plus 3 per rage level, for example 16 at level 2.
            Movement.MoveTo(_selector.Transform, destinationPos, 10 + 3 * RussianBossCombatFSM.RageLevel);
            _selector.FaceTo(_target);

            if (Movement.IsNear(_selector.Transform, destinationPos, .2f)) {
                _meleeAttackDirector.OnReachedTarget();
            }
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
            _clip = _clipAnimator.GetClipByName("Walk");
            dependency.AddOnFinishListener((string animationFinished) => {
                // The animator is shared, so finish events are ignored while this state is
                // inactive.
                if (!this.Active) return;

                // The first child of this object gives the step position; this needs at least one
                // child.
                var feetPos = _transform.GetChild(0).position;
                _events.OnStep(feetPos);
                AudioService.PlaySound("SFX_Footsteps_Russian");
            });
        }

        public void Configure(Selector dependency) {
            _selector = dependency;
        }

        public void Configure(IRussianBossEvents dependency) {
            _events = dependency;
        }

        public void Configure(IMeleeAttackDirector dependency) {
            _meleeAttackDirector = dependency;
        }
    }
}
