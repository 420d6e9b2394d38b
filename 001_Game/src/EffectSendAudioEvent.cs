/*
 * Plays the named audio event through AudioService, passing the emmiter GameObject as the sound's
 * source.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSendAudioEvent : Effect
{
    public string audioEvent;
    public GameObject emmiter;

    public override void LaunchEffect()
    {
        AudioService.PlaySound(audioEvent, emmiter);
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
