/*
 * Plays one configured sound and remembers its playing id so Stop can end it. A valid Wwise event
 * asset takes priority over the soundEvent string, and Stop resets the stored id to zero.
 */
using UnityEngine;
using System;
using Services.Audio;
using AK.Wwise;
namespace Game.Audio
{
    [Serializable]
    public class AudioEventDescriptor
    {
        public string className = string.Empty;
        public string soundEvent = string.Empty;
        public AK.Wwise.Event soundAssetEvent;
        uint _playingSoundId;

        public void Play(GameObject emitter = null)
        {
            if (soundAssetEvent != null && soundAssetEvent.IsValid())
            {
                _playingSoundId = AudioService.PlaySound(soundAssetEvent.Name, emitter);
            }
            else if (soundEvent != "")
            {
                // The string fallback passes a null emitter whatever argument was given, and if
                // neither source is usable the previous id is kept.
                _playingSoundId = AudioService.PlaySound(soundEvent, null);
            }
        }

        public void Stop()
        {
            AudioService.StopSound(_playingSoundId);
            _playingSoundId = 0;
        }
    }
}
