/*
 * Implements IAudioProvider on top of the Wwise sound engine. Initialize creates a single
 * persistent global emitter GameObject and loads the Main sound bank, and PlaySound posts events
 * on that emitter whenever no live emitter is given. Stop by name, pause and resume have empty
 * bodies, so only StopSound with a playing id stops anything.
 */
using Outriders.Events;
using UnityEngine;

namespace Services.Audio
{
    public class WwiseAudioProvider : IAudioProvider
    {
        #region Fields
        private const string GLOBAL_EMITTER_NAME = "GlobalEmitter";
        private const string MAIN_BANK_NAME = "Main";
        private const uint NO_PLAYING_ID = 0;

        private GameObject _globalEmitter;
        #endregion

        #region Implementation IAudioProvider
        public void Initialize()
        {
            LoadGlobalEmitter();
            LoadBanks();
        }

        #endregion

        #region Private methods
        private void LoadGlobalEmitter()
        {
            // Repeated Initialize calls reuse the existing emitter instead of creating another.
            if (_globalEmitter) return;
            _globalEmitter = new GameObject(GLOBAL_EMITTER_NAME);
            _globalEmitter.AddComponent<AudioEmitter>();
        }

        private static void LoadBanks()
        {
            AkBankManager.LoadBank(MAIN_BANK_NAME, false, false);
        }

        #endregion

        #region Services


        public uint PlaySound(string name, GameObject emitter = null)
        {
            // Unity's null check also treats a destroyed emitter as missing, falling back to the
            // global one.
            var gameObject = emitter ? emitter : _globalEmitter;
            return AkSoundEngine.PostEvent(name, gameObject);
        }

        public void StopSound(string name)
        {
        }

        public void StopSound(uint id)
        {
            AkSoundEngine.StopPlayingID(id);
        }

        public void PauseSound(string name)
        {
        }

        public void ResumeSound(string name)
        {
        }

        public bool SetParameter(string paramName, float value, GameObject gameObject = null)
        {
            var result = AkSoundEngine.SetRTPCValue(paramName, value, gameObject);

            return result == AKRESULT.AK_Success;
        }

        public float GetParameter(string paramName, GameObject gameObject = null)
        {
            var value = 1;
            var result = AkSoundEngine.GetRTPCValue(paramName, gameObject, 0, out var retValue, ref value);

            // A failed query returns 0, indistinguishable from a parameter whose value really is
            // 0.
            if (result != AKRESULT.AK_Success)
                return 0;

            return retValue;
        }
        #endregion
    }
}
