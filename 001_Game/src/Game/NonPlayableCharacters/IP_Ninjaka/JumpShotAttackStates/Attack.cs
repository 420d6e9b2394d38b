/*
 * Middle step of the jump shot: while in the air, the Ninjaka plays its throwing animation and
 * flashes yellow. When the animation fires its jump-shot trigger, it throws three projectiles
 * ahead of itself and tells the director the attack is done. The animator listener stays
 * subscribed in other states, so the handler checks Active to ignore triggers meant for them.
 */
using System;
using Entities.Services.Time;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Player.Scripts;
using static Game.Combat.Selectors.Pools.Bullet;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Ninjaka.JumpShotAttackStates
{
    public class Attack : State, IConfigurable<Selector>,
        IConfigurable<JumpShot.IDirector>, IConfigurable<IClipAnimator>
    {
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private JumpShot.IDirector _director;
        /// <summary>
        /// This is the child of the sprite transform named ProjectileSourcePoint, looked up once in
        /// Configure; every projectile starts from it.
        /// </summary>
        private Transform _projectileSource;
        
        private FlashHandler _flashHandler;
        private Action _unsubscribeFromAnimationTrigger;

        /// <summary>
        /// Damage for each of the three projectiles.
        /// </summary>
        public int damage = 6;
        
        public void Configure(Selector dependency)
        {
            _selector = dependency;
            _projectileSource = _selector.spriteTr.Find("ProjectileSourcePoint");
            _flashHandler = new FlashHandler(_selector.SpriteRenderer, Color.yellow);
        }

        public void Configure(JumpShot.IDirector dependency)
        {
            _director = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            
            _unsubscribeFromAnimationTrigger?.Invoke();
            // Removing the old subscription first keeps one listener even if Configure runs again
            // with another animator.
            _unsubscribeFromAnimationTrigger = _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }

        // State private members
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            
            _clipAnimator.PlayAnimation("JumpShot");
            _flashHandler.Flash(0.1f);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // The flash needs this per-frame step to progress, and PerformExit stops it in case
            // the state ends mid-flash.
            _flashHandler.Update(TimeService.DeltaTime);
        }
        
        public override void PerformExit()
        {
            base.PerformExit();
            _flashHandler.Stop();
        }

        // Animation callbacks
        private void ThrowProjectiles()
        {
            // One attack id is generated for the whole volley and shared by all three projectiles.
            var attackId = AttackRegistry.GenerateAttackId(gameObject.GetInstanceID().ToString());
            var shooterPosition = _selector.Position;
            var origin = _projectileSource.position;
            
            // Targets lie 5, 11 and 17 units ahead on x at the Ninjaka's own y; with FacingDir -1
            // and the Ninjaka at x 20, they are x 15, 9 and 3.
            NinjakaProjectiles.SpawnAt(origin, 
                _selector.Position + new Vector3(5 * _selector.FacingDir, 0),
                shooterPosition,
                attackId,
                damage,
                _selector.Character.combatTeam);
                
            NinjakaProjectiles.SpawnAt(origin, 
                _selector.Position + new Vector3(11 * _selector.FacingDir, 0),
                shooterPosition,
                attackId,
                damage,
                _selector.Character.combatTeam);
                
            NinjakaProjectiles.SpawnAt(origin, 
                _selector.Position + new Vector3(17 * _selector.FacingDir, 0),
                shooterPosition,
                attackId,
                damage,
                _selector.Character.combatTeam);
        }
        
        
        private void OnAnimationTrigger(ref TriggerCallback callback)
        {
            // Only the jump-shot trigger, and only while this state is active, throws the volley.
            if (!Active ||
                callback.strValue != AnimationTriggers.JumpShotTrigger) return;
            ThrowProjectiles();
            // The director then starts the short wait before Fall.
            _director.OnAttackDone();
        }
    }
}
