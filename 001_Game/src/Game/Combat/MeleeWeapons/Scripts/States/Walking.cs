using ElreZo.StateMachine;

namespace Game.Combat.MeleeWeapons.Scripts.States
{
    /// <summary>
    /// Shows the walking sprite and undoes the hiding done by Picked or Hide.
    /// </summary>
    public class Walking : InlineFsm.State
    {
        private readonly MeleeWeapon.Configuration _configuration;

        public Walking(MeleeWeapon.Configuration weaponConfiguration, string stateName)
        {
            Name = stateName;
            _configuration = weaponConfiguration;

            OnEnter = PerformEnter;
        }

        private void PerformEnter(InlineFsm fsm)
        {
            _configuration.spriteRenderer.sprite = _configuration.walkingSprite;
            _configuration.spriteRenderer.enabled = true;
        }
    }
}
