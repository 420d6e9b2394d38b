/*
 * Makes a broken weapon blink and then vanish. On entry it hides the pick collider, resets the
 * sprite offset and shows the sprite. Each fixed step then gathers time and toggles visibility
 * once more than 0.2 seconds has passed, and after eight toggles the next interval deactivates the
 * whole weapon object.
 */
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.MeleeWeapons.Scripts.States
{
    public class Broken : InlineFsm.State
    {
        private readonly MeleeWeapon.Configuration _configuration;
        private readonly BoxCollider2D _pickCollider2D;
        private readonly Transform _spriteTr;

        private bool _spriteEnabled;
        private float _accumulatedTime;
        private int _blinkCount;

        public Broken(MeleeWeapon.Configuration weaponConfiguration, string stateName, BoxCollider2D pickableCollider)
        {
            Name = stateName;
            _configuration = weaponConfiguration;
            _pickCollider2D = pickableCollider;
            _spriteTr = _configuration.spriteRenderer.transform;

            OnEnter = PerformEnter;
            OnFixedUpdate = PerformFixedUpdate;
        }
        
        private void PerformEnter(InlineFsm fsm)
        {
            _pickCollider2D.gameObject.SetActive(false);
            _spriteTr.localPosition = Vector3.zero;
            _configuration.spriteRenderer.enabled = true;
            // These are reset on every entry so that a reused weapon blinks the full count again.
            _accumulatedTime = 0;
            _spriteEnabled = true;
            _blinkCount = 0;
        }

        /// <summary>
        /// Each interval strictly above 0.2 seconds adds a blink. Blinks 1 to 8 flip the renderer
        /// and restart the timer; blink 9 deactivates the game object. After eight flips starting
        /// from visible, the sprite is visible when the object goes away.
        /// </summary>
        private void PerformFixedUpdate(InlineFsm fsm)
        {
            _accumulatedTime += Time.fixedDeltaTime;

            if (!(_accumulatedTime > 0.2f))
            {
                return;
            }
                
            _blinkCount += 1;

            if (_blinkCount > 8)
            {
                _configuration.gameObject.SetActive(false);
                return;
            }
                
            _spriteEnabled = !_spriteEnabled;
            _configuration.spriteRenderer.enabled = _spriteEnabled;
            _accumulatedTime = 0f;
        }
    }
}
