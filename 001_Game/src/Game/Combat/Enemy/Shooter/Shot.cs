/*
 * Fires one shot for a shooter NPC. On entering, it plays the ShotAttack clip and spawns a pooled
 * bullet at the state's first child, headed in the actor's facing direction. A sound plays only
 * when the pool returned a bullet. The three Configure overloads supply the actor's selector,
 * brain and animator. When the clip finishes, the listener calls the brain's OnShotDone, which in
 * TurretBrain resets the shot interval and picks the next state.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using static Game.Combat.Selectors.Pools.Bullet;
using Game.NonPlayableCharacters.BW_Shooter.Combat.Scripts;
using Game.Scripts.Components.ClipAnimators;

namespace Game.Combat.Enemy.Shooter {
    public class Shot : ElreZo.StateMachine.State, IConfigurable<Selector>, IConfigurable<IShooterBrain>,
        IConfigurable<IClipAnimator> {
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private IShooterBrain _brain;
        private IClip _clip;
        private UnityEngine.Transform _bulletSpawnPoint;
        public int damage = 1;

        public override void Initialize(ElreZo.StateMachine.IState parent, UnityEngine.Transform objectTr) {
            base.Initialize(parent, objectTr);
            // The bullet spawn point is taken as child 0 of this state's transform.
            _bulletSpawnPoint = transform.GetChild(0);
        }

        public void Configure(Selector selector) {
            _selector = selector;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
            _clip = _clipAnimator.GetClipByName("ShotAttack");
            // The listener receives every clip the animator finishes, so it filters by this state
            // and this clip's name. _brain is read only when the clip ends, so the brain may be
            // configured after the animator.
            _clipAnimator.AddOnFinishListener(animationName => {
                if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, _clip.Name, animationName)) {
                    return;
                }

                _brain.OnShotDone();
            });
        }

        public void Configure(IShooterBrain dependency) {
            _brain = dependency;
        }

        public override void PerformEnter(ElreZo.StateMachine.DataBundle bundle) {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation(_clip);
            var bullet = Selectors.Pools.Bullet.Bullets.SpawnRandomAt(_bulletSpawnPoint.position, _selector.FacingDir, damage);

            // With no bullet from the pool, the clip still plays but no shot or sound follows.
            if (!bullet) {
                return;
            }
            bullet.Shot(_selector.Transform.position, _bulletSpawnPoint.position, _selector.Character.combatTeam);
            Services.Audio.AudioService.PlaySound("SFX_Gunshots_Pistol");
        }
    }
}
