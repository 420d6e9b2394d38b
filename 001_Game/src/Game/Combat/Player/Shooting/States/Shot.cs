/*
 * Fires one bullet each time the shooting machine enters this state, if one is available, then
 * hands control back through the shooting handler when the Shot clip finishes. With no bullet
 * available the state still plays the clip and a draw sound, so the same completion path ends it.
 * The bullet count, clip animator, selector and handler arrive through Configure calls from the
 * owning machine.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using static Game.Combat.Selectors.Pools.Bullet;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Shooting.States
{
    public class Shot : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<IBulletCollection>, IConfigurable<IShootingHandler>
    {
        [SerializeField]
        public int damage = 6;
        
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private SpriteAnimator.Animation _clip;
        private IBulletCollection _bulletCollection;
        private Transform _bulletSpawnPoint;
        private IShootingHandler _shootingHandler;

        private const string CLIP_NAME = "Shot";
        
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            // The first child transform is the spawn point for bullets and the origin passed to
            // Shot.
            _bulletSpawnPoint = transform.GetChild(0);
        }
        
        public void Configure(Selector selector)
        {
            _selector = selector;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // The listener stays registered for every clip; OnAnimationCompleted filters through
            // AnimationCallbacks with this state and the Shot clip name.
            _clipAnimator.AddOnFinishListener(OnAnimationCompleted);
        }
        
        public void Configure(IBulletCollection dependency)
        {
            _bulletCollection = dependency;
        }
        
        public void Configure(IShootingHandler dependency)
        {
            _shootingHandler = dependency;
        }
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            if (!_bulletCollection.IsOneAvailable)
            {
                Services.Audio.AudioService.PlaySound("SFX_Gun_Draw");
                _clipAnimator.PlayAnimation(CLIP_NAME);
                return;
            }
            
            Feedback.ShakeCamera(1.3f, 10, 0.1f, 0.5f);
            _clipAnimator.PlayAnimation(CLIP_NAME);
            
            var bullet = Selectors.Pools.Bullet.Bullets.SpawnRandomAt(_bulletSpawnPoint.position, _selector.FacingDir, damage);
            
            // If the pool returns no bullet, none is used, and there is no vibration, event or
            // shot sound, though the shake and clip have already started.
            if (!bullet)
            {
                return;
            }

            Feedback.SetInputVibration(2.0f, 2.0f, 0.3f, 0.4f);
            _bulletCollection.UseOne();
            bullet.Shot(_selector.Transform.position, _bulletSpawnPoint.position, Team.None);
            
            Outriders.Events.EventQueue.instance.NotifyEvent(RastCombat.Events.SHOT_DONE);
            Services.Audio.AudioService.PlaySound("SFX_Gunshots_Pistol");
        }

        private void OnAnimationCompleted(string finishedAnimationName)
        {
            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, CLIP_NAME, finishedAnimationName))
            {
                return;
            }

            // Every accepted Shot clip completion, fired or empty, ends the shot through the
            // handler.
            _shootingHandler.OnShotAnimationDone();
        }
    }
}
