/*
 * Enables or disables every tk2d sprite animator in the array. It only sets enabled and never
 * calls Play or Stop itself.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSettk2dSpriteAnimatorEnable : Effect
{

    public tk2dSpriteAnimator[] components;

    public bool setEnable = false;

    public override void LaunchEffect()
    {
        for (int i = 0; i < components.Length; i++)
        {
            components[i].enabled = setEnable;
        }
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
