/*
 * On entering the game-over state, slows time to 0.3 and shows an important notification whose
 * text is looked up with the literal sentence as key. Closing it plays the ending ambience,
 * restores normal time and activates the "load_last_game" object.
 */
using Game.Notifications;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.GameDirector.States
{
    public class GameOver : State
    {
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            
            Entities.Services.Time.TimeService.TimeScale = 0.3f;
            
            string text = LocalizationManager.GetLocalizedValue("Has muerto... bueno, tu no. Rast ha muerto, asi que inténtalo otra vez y no la cagues.");
            NotificationsManager.instance.LaunchImportantNotification(text, OnGameOver, ImportantNotification.ButtonLabel.Back);
        }
        
        private void OnGameOver()
        {
            Services.Audio.AudioService.PlaySound("MUS_Ending_Ambience", null);
            Entities.Services.Time.TimeService.TimeScale = 1;
            var item = SelectorsManager.GetCauseAndEffectById("load_last_game");
            item.gameObject.SetActive(true);
        }
    }
}
