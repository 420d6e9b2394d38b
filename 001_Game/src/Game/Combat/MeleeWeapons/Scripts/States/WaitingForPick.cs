using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.MeleeWeapons.Scripts.States
{
    /// <summary>
    /// The weapon lies on the ground with its pickable sprite, and the pickup trigger is on so a
    /// fighter can take it.
    /// </summary>
    public class WaitingForPick : InlineFsm.State
    {
        private readonly MeleeWeapon.Configuration _configuration;
        private readonly BoxCollider2D _pickCollider2D;

        public WaitingForPick(MeleeWeapon.Configuration weaponConfiguration, string stateName, BoxCollider2D pickableCollider)
        {
            Name = stateName;
            _configuration = weaponConfiguration;
            _pickCollider2D = pickableCollider;

            OnEnter = PerformEnter;
        }

        private void PerformEnter(InlineFsm fsm)
        {
            _configuration.spriteRenderer.transform.localPosition = Vector3.zero;
            _configuration.spriteRenderer.sprite = _configuration.pickableSprite;
            _configuration.spriteRenderer.enabled = true;
            _pickCollider2D.gameObject.SetActive(true);
        }
    }
}
