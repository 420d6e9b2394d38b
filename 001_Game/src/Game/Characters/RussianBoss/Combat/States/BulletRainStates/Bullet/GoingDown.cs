/*
 * Moves a boss rain bullet from its spawn point down onto its shadow, drawing a laser line between
 * them, and hands off to the bullet when it lands. On entry the sprite and shadow are shown at
 * fixed local offsets and a random speed change is rolled. Each update steps the sprite toward the
 * shadow and redraws the laser until they are within 0.2 units, then tells the bullet it reached
 * the ground. A static flag shared by all GoingDown instances lets the spawn sounds play once,
 * until ResetExplodedSoundPlayedFlag clears it.
 */
using Entities.Services;
using Game.Combat;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.Characters.RussianBoss.Combat.States.BulletRainStates
{
    public class GoingDown : State, IConfigurable<States.BulletRainStates.Bullet.Components>
    {
        public AK.Wwise.Event spawnTargetSound;
        public AK.Wwise.Event whooshSound;
        
        private States.BulletRainStates.Bullet.Components _components;
        private ZIndexSingle _zIndex;
        private int _speedModificator;
        private static bool _alreadyPlayedExplodedSound;
        
        public void Configure(States.BulletRainStates.Bullet.Components dependency)
        {
            _components = dependency;
            _components.laser.gameObject.SetActive(false);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _components.sprite.gameObject.SetActive(true);
            _components.shadow.gameObject.SetActive(true);
            // The integer Random.Range excludes its upper bound, so the speed passed to MoveTo
            // ranges from 50 to 69.
            _speedModificator = Random.Range(-10, 10);
            UpdateLaser();
            SetShadowInitialProperties();
            _components.sprite.transform.localPosition = Vector3.zero;
            // The shadow starts 70 units below the sprite, which gives the fall distance.
            _components.shadow.transform.localPosition = new Vector3(0, -70, 0);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            Movement.MoveTo(_components.sprite.transform, _components.shadow.transform.position, 60 + _speedModificator);
            UpdateLaser();
            if (!Movement.IsNear(_components.sprite.transform, _components.shadow.transform, .2f))
                return;
            _components.bullet.OnReachGround();
        }

        public static void ResetExplodedSoundPlayedFlag()
        {
            _alreadyPlayedExplodedSound = false;
        }

        private void SetShadowInitialProperties()
        {
            var color = _components.shadow.color;
            color.a = 1f;
            _components.shadow.color = color;
            _components.laser.startWidth = .3f;
            _components.laser.endWidth = .3f;
            
            if (_alreadyPlayedExplodedSound)
                return;
            _alreadyPlayedExplodedSound = true;
            AudioService.PlaySound(spawnTargetSound);
            AudioService.PlaySound(whooshSound);
        }

        private void UpdateLaser()
        {
            _components.laser.SetPosition(0, transform.position);
            _components.laser.SetPosition(1, _components.shadow.transform.position);
            // The laser sorts one above the shadow so it draws on top of it.
            _components.laser.sortingOrder = _components.shadow.sortingOrder + 1;
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _components.sprite.gameObject.SetActive(false);
            _components.shadow.gameObject.SetActive(false);
            _components.laser.gameObject.SetActive(false);
        }
    }
}
