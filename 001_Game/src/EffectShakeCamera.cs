/*
 * Shakes the camera through Feedback.ShakeCamera with the given force and roughness, which are 20
 * and 10 unless set in the inspector.
 */
using DG.Tweening;
using Game.Combat;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectShakeCamera : Effect
{
    public float force = 20;
    public float roughness = 10;

    public override void LaunchEffect()
    {
        Feedback.ShakeCamera(force, roughness);
    }
}
