/*
 * Keeps a melee state active until the character is no longer in the air. On that update it plays
 * the landing sound, resets the physics body, broadcasts "Character_Land" with position, facing
 * and character, and then switches the melee FSM to stateToSet.
 */
using Game.Combat.Common;
using Game.Events;
using Outriders.Events;
using Services.Audio;
using ElreZo.StateMachine;

namespace Game.Combat.Player.Scripts.ComboSystem
{
    public class ChangeStateOnLand : MeleeStateSwitcher, IConfigurable<Selector>
    {
        Selector _selector;

        /// <summary>
        /// A single Land instance is refilled and re-sent on each landing rather than allocated
        /// anew.
        /// </summary>
        readonly Land _landEvent = new Land();

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        /// <summary>
        /// The empty override skips the base switcher's entry logic, so entering does not change
        /// state at once; the switch waits for CheckLanding.
        /// </summary>
        public override void PerformEnter(DataBundle bundle)
        {
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            CheckLanding();
        }

        void CheckLanding()
        {
            if (_selector.IsInAir) return;

            AudioService.PlaySound("SFX_JumpLand");
            // The physics body is reset before the event and the state change, so the landing
            // state starts without leftover air velocity.
            _selector.PhysicBody.Reset();
            
            _landEvent.SetProperties(_selector.Transform.position, _selector.FacingDir, _selector.Character);
            EventQueue.instance.NotifyEvent("Character_Land", _landEvent);
        
            _meleeFsm.SetCurrentState(stateToSet);
        }
    }
}
