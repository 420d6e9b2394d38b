#region Usings
using UnityEngine;
using AK.Wwise;
using Event = AK.Wwise.Event;
#endregion

namespace Services.Audio
{
    /// <summary>
    /// Service to provide the services of playing and manage the audio through Wwise (https://www.audiokinetic.com/es/library/) in the game.
    /// It uses the c# SDK provided by Wwise. Although it uses a pattern to save it on any platform, iOS and Android use an specific API to manage Wwise SDK,
    /// so it has to use a Wwise Provider passed to this service. 
    /// Usage: AudioService.PlaySound("nameEvent");
    /// </summary>
    public static class AudioService
    {
        #region public properties

        /// <summary>
        /// Created when the class is first used. Assign a different provider before Initialize,
        /// because Initialize and every call below go through whatever provider is stored here.
        /// </summary>
        public static IAudioProvider audioProvider = DefaultAudioProvider();
        #endregion

        #region public interface

        /// <summary>
        /// Public initializer for the service.
        /// </summary>
        public static void Initialize()
        {
            audioProvider.Initialize();
        }

        /// <summary>
        /// Returns the default config which at this moment is WwiseAudioProvider
        /// </summary>
        public static IAudioProvider DefaultAudioProvider()
        {
            return new WwiseAudioProvider();
        }

        public static void Disable()
        {
        }

        /// <summary>
        /// Play a sound by Wwise Event name. The event should be already defined on Wwise and build all banks that contains this event.
        /// You can also pass an emitter to play the sound from (it can change the volume by distance if emitter is moving).
        /// If there is no emitter, it will play using a Global Emitter to avoid playing the sound from the Camera.
        /// </summary>
        public static uint PlaySound(string soundName, GameObject emitter = null)
        {
            return audioProvider.PlaySound(soundName, emitter);
        }

        /// <summary>
        /// Play an event by passing a Wwise.Event
        /// </summary>
        public static uint PlaySound(Event soundEvent, GameObject emitter = null)
        {
            // An invalid event is logged and never reaches the provider. It returns 0, which Wwise
            // uses as "no playing id", so callers can treat 0 as nothing playing.
            if (!soundEvent.IsValid())
            {
                Debug.LogError("[AUDIO SERVICE] Trying to play a not valid Wwise Audio Event");
                return 0;
            }

            // Forwards by name, so the emitter fallback of the string overload applies here too.
            return PlaySound(soundEvent.Name, emitter);
        }

        /// <summary>
        /// Stop a sound given its id on Wwise. The id returned on PlaySound(...)
        /// </summary>
        public static void StopSound(uint id)
        {
            audioProvider.StopSound(id);
        }

        /// <summary>
        /// Returns 0 when the query fails, so 0 cannot tell a failed lookup from a real zero.
        /// </summary>
        public static float GetParameter(string paramName, GameObject gameObject = null)
        {
            return audioProvider.GetParameter(paramName, gameObject);
        }

        /// <summary>
        /// True only when Wwise reports success.
        /// </summary>
        public static bool SetParameterFor(string paramName, float value, GameObject gameObject = null)
        {
            return audioProvider.SetParameter(paramName, value, gameObject);
        }

        #endregion
    }
}
