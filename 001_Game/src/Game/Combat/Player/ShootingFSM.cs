/*
 * Runs shooting mode as a nested state machine that owns the player's bullet count and exposes it
 * to its states as IBulletCollection, while also acting as their IShootingHandler. Dependencies
 * configured from the parent are forwarded down its hierarchy, with the clip animator rebuilt
 * around the shooting animation set. Entering switches the sprite to that set, hides the melee
 * weapon and starts Shot; a finished shot sends the combat machine back to Melee. Picked-up
 * bullets arrive as BULLET_PICKED events.
 */
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.Combat.Player
{
    public class ShootingFSM : StateMachineMB, IBulletCollection, IConfigurable<Selector>, IConfigurable<Game.Scripts.Components.ClipAnimators.IClipAnimator>, IConfigurable<InputWrapperForGunFight>, IConfigurable<Game.Events.Step>, IShootingHandler
    {
        public static class States
        {
            public const string SHOOTING = "Shot";
        }
        
        private const int MAX_BULLETS = 3;
        
        public Game.Scripts.Components.SpriteAnimations.AnimationsCollection animationCollection;

        private Selector _selector;
        /// <summary>
        /// Held as a mutable struct field, so calls through it change this stored value rather than
        /// a copy.
        /// </summary>
        private BulletCollection _bulletCollection;
        
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            // Total is 3 but Remaining starts at 0, so no shot fires until bullets are picked up
            // or restored.
            _bulletCollection = new BulletCollection(MAX_BULLETS);
            
            // Injects this object as the IBulletCollection and IShootingHandler of the child
            // hierarchy, which is where Shot receives them.
            ComponentInjector.ConfigureHierarchy<IBulletCollection, IShootingHandler>(this, this, this);
            Outriders.Events.EventQueue.instance.AddListener(RastCombat.Events.BULLET_PICKED,OnBulletPicked);
        }

        private void OnDestroy()
        {
            Outriders.Events.EventQueue.instance.RemoveListener(RastCombat.Events.BULLET_PICKED,OnBulletPicked);
        }
        
        private void OnBulletPicked(Outriders.Events.Event eventData)
        {
            // AddOne has no cap, so pickups can push Remaining above Total.
            _bulletCollection.AddOne();
        }

        public void Configure(Selector selector)
        {
            _selector = selector;
            ComponentInjector.ConfigureHierarchy(this, selector);
        }
        
        public void Configure(InputWrapperForGunFight dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(Game.Scripts.Components.ClipAnimators.IClipAnimator parentClipAnimator)
        {
            // The parent animator must be a SpriteClipAnimator or the cast throws; the new one
            // drives the same sprite animator with this machine's animation collection.
            var clipAnimator = new SpriteClipAnimator(((SpriteClipAnimator)parentClipAnimator).Animator, animationCollection);
            ComponentInjector.ConfigureHierarchy(this, clipAnimator);
        }
        
        public void Configure(Game.Events.Step dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _selector.SpriteAnimator.collection = animationCollection;
            _selector.MeleeWeapon.Hide();
            
            PublishEvent(RastCombat.Events.ENTERED_SHOOTING_MODE);
            SetCurrentState(States.SHOOTING, DataBundle.Create(), true);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            
            UnsetCurrentState();
            PublishEvent(RastCombat.Events.EXITED_SHOOTING_MODE);
        }
        
        private static void PublishEvent(string eventName)
        {
            Outriders.Events.EventQueue.instance.NotifyEvent(eventName);
        }
        
        public bool IsOneAvailable => _bulletCollection.IsOneAvailable;
        public int Remaining => _bulletCollection.Remaining;
        /// <summary>
        /// Fraction left, for example 2 of 3 gives about 0.67.
        /// </summary>
        public float RemainingPercentage => (float)_bulletCollection.Remaining / _bulletCollection.Total;
        public int Total => _bulletCollection.Total;
        public void UseOne()
        {
            _bulletCollection.UseOne();
        }

        public void RestoreAll()
        {
            _bulletCollection.RestoreAll();
        }

        public void SetTotal(int totalCount)
        {
            _bulletCollection.SetTotal(totalCount);
        }
        
        public void OnShotAnimationDone()
        {
            _selector.CombatStateMachine.SetCurrentState(RastCombat.States.MELEE);
        }
    }
}
