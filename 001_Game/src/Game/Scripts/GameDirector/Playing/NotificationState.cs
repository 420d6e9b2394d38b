/*
 * Almost freezes the game while a notification is shown by setting Time.timeScale to 0.0001 and
 * disabling input. On exit it restores a scale of 1 and re-enables input.
 */
using Rewired;
using Services.Input;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scripts.GameDirector.Playing
{
    public class NotificationState : State
    {
        private Rewired.Player playerInputs;
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            Time.timeScale = 0.0001f;
            InputService.Disable();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            Time.timeScale = 1f;
            InputService.Enable();
        }
    }
}
