/*
 * Fades the effects camera with colorToFade over duration seconds through Feedback.FadeCamera,
 * passing backwards through unchanged and giving no completion callback.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectScreenFade : Effect
{
    public float duration = 1;
    public Color colorToFade = Color.black;

    public bool backwards;

    public override void LaunchEffect()
    {
        Game.Combat.Feedback.FadeCamera(Game.Scene.Management.EffectsCamera, colorToFade, duration, backwards, null);
    }
}
