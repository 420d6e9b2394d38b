/*
 * Marks a weapon as carried. Picking is switched off on entry, and AttachTo prepares the object
 * under its new parent.
 */
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.MeleeWeapons.Scripts.States
{
    public class Picked : InlineFsm.State
    {
        private readonly MeleeWeapon.Configuration _configuration;
        private readonly BoxCollider2D _pickCollider2D;

        public Picked(MeleeWeapon.Configuration weaponConfiguration, string stateName, BoxCollider2D pickableCollider)
        {
            Name = stateName;
            _configuration = weaponConfiguration;
            _pickCollider2D = pickableCollider;

            OnEnter = PerformEnter;
        }
        
        /// <summary>
        /// MeleeWeapon.AttachTo calls this before entering the state. Scale resets to one so facing
        /// follows the new parent, the object is activated in case it was off, and the renderer
        /// stays hidden until Idle shows a sprite.
        /// </summary>
        public void AttachTo(Transform newParent)
        {
            _configuration.transform.SetParent(newParent);
            _configuration.transform.localScale = Vector3.one;
            _configuration.gameObject.SetActive(true);
            _configuration.spriteRenderer.enabled = false;
        }
        
        /// <summary>
        /// Disables the pick collider so a carried weapon cannot be picked by another selector.
        /// </summary>
        private void PerformEnter(InlineFsm fsm)
        {
            _pickCollider2D.gameObject.SetActive(false);
        }
    }
}
