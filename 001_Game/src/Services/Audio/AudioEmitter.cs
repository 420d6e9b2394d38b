/*
 * Keeps its GameObject alive across scene loads; WwiseAudioProvider attaches it to the global
 * emitter.
 */
using UnityEngine;

namespace Services.Audio
{
    public class AudioEmitter : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(transform.gameObject);
        }
    }
}
