/*
 * Plays sounds named by animation events from a tk2d animator or a SpriteAnimator on the same
 * object. Event strings that match a registered cause-and-effect id produce no sound, so one event
 * field can carry either a sound name or a cause-and-effect id. Handlers are subscribed in Start
 * and removed in OnDestroy.
 */
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;
using Services.Audio;

public class PlaySoundCallback : MonoBehaviour {

    public tk2dSpriteAnimator animator;
    public SpriteAnimator sAnimator;

    public GameObject emitter;

    public bool stopSoundOnDestroy = false;
    /// <summary>
    /// Keeps only the id of the most recent sound, so stopSoundOnDestroy stops just that one.
    /// </summary>
    private uint soundId;


    void Start()
    {
        animator = GetComponent<tk2dSpriteAnimator>();
        sAnimator = GetComponent<SpriteAnimator>();
        if (animator != null)
        {
            animator.AnimationEventTriggered += PlaySound;
        }
        if (sAnimator != null)
        {
            sAnimator.onAnimationTrigger += PlaySoundSpriteAnimator;
        }
    }

    void OnDestroy()
    {
        if (animator != null)
        {
            animator.AnimationEventTriggered -= PlaySound;
        }
        if (sAnimator != null)
        {
            sAnimator.onAnimationTrigger -= PlaySoundSpriteAnimator;
        }
        if (stopSoundOnDestroy)
        {
            AudioService.StopSound(soundId);
        }
    }

    void PlaySound(tk2dSpriteAnimator anima, tk2dSpriteAnimationClip clip, int frame)
    {
        // The component must also be enabled; a disabled one still receives the events but plays
        // nothing.
        if (SelectorsManager.GetCauseAndEffectById(clip.GetFrame(frame).eventInfo) == null && enabled)
        {
            PlayAudioByName(clip.GetFrame(frame).eventInfo);
        }
    }

    void PlaySoundSpriteAnimator(int frame, SpriteAnimator.AnimationTrigger trigger)
    {
        if (SelectorsManager.GetCauseAndEffectById(trigger.stringValue) == null && enabled)
        {
            PlayAudioByName(trigger.stringValue);
        }
    }

    void PlayAudioByName(string audioName)
    {
        soundId = AudioService.PlaySound(audioName, emitter);
    }
}
