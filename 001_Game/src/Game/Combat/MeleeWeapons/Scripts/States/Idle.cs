/*
 * Shows the idle sprite and turns the renderer back on whenever the weapon becomes idle, undoing
 * Hide or the hiding done by Picked.AttachTo.
 */
using ElreZo.StateMachine;

namespace Game.Combat.MeleeWeapons.Scripts.States
{
    public class Idle : InlineFsm.State
    {
        private readonly MeleeWeapon.Configuration _configuration;

        public Idle(MeleeWeapon.Configuration weaponConfiguration, string stateName)
        {
            Name = stateName;
            _configuration = weaponConfiguration;

            OnEnter = PerformEnter;
        }
        
        private void PerformEnter(InlineFsm fsm)
        {
            _configuration.spriteRenderer.sprite = _configuration.idleSprite;
            _configuration.spriteRenderer.enabled = true;
        }
    }
}
