using UnityEngine;

namespace Services.Audio
{
    /// <summary>
    /// Sound playback by name; a null GameObject means a 2D sound or a global parameter.
    /// </summary>
    public interface IAudioProvider
    {
        void Initialize();

        /// <summary>
        ///     Returns playback id of the sound
        /// </summary>
        /// <param name="name"></param>
        /// <param name="emitter">null for 2D sounds</param>
        /// <returns></returns>
        uint PlaySound(string name, GameObject emitter = null);
        /// <summary>
        /// Stops every instance of the named sound; the uint overload stops a single playback.
        /// </summary>
        void StopSound(string name);
        void StopSound(uint playingId);
        void PauseSound(string name);
        void ResumeSound(string name);
        float GetParameter(string paramName, GameObject gameObject = null);

        /// <summary>
        ///     Sets value to the specified parameter. Returns true if Success.
        /// </summary>
        bool SetParameter(string paramName, float value, GameObject gameObject = null);
    }
}
