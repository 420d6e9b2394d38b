/*
 * Plays an audio event from an emitter on Start and keeps the returned sound ID. When
 * stopOnDestroy is set, that ID is used on destroy to stop the sound.
 */
using Services.Audio;
using UnityEngine;

namespace Game.Scripts.Components {
  public class PlaySound : MonoBehaviour {
    public GameObject emitter;
    public AK.Wwise.Event audioEvent;
    public bool stopOnDestroy = true;
    private uint soundId;

    private void Start() {
      PlaySoundEvent();
    }

    private void Reset() {
      // Reset runs when the component is added or reset in the editor, so the emitter defaults to
      // this object.
      emitter = gameObject;
    }

    private void OnDestroy() {
      // An ID of 0 is treated as no sound to stop.
      if(!stopOnDestroy || soundId == 0) {
        return;
      }

      AudioService.StopSound(soundId);
      soundId = 0;
    }

    private void PlaySoundEvent() {
      soundId = AudioService.PlaySound(audioEvent, emitter);
    }
  }
}
