/*
 * Plays a Wwise event on the train's object when PlaySound is called, and stops that sound when
 * the object is destroyed, using 0 to mean no sound.
 */
using AK.Wwise;
using Services.Audio;
using UnityEngine;

namespace Game.Scenario.UberCity.IronPinUps.Elements.Train
{
    public class ShimaiTrain : MonoBehaviour
    {
        public AK.Wwise.Event audioEvent;

        private uint soundId;
        
        public void PlaySound()
        {
            soundId = AudioService.PlaySound(audioEvent, gameObject);
        }

        private void OnDestroy()
        {
            if (soundId == 0) return;
            AudioService.StopSound(soundId);
            soundId = 0;
        }
    }
}
