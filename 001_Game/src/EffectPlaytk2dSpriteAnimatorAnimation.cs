/*
 * Plays a named clip on a list of animators. Each entry can point at a tk2d animator, a
 * SpriteAnimator, or both, and every filled slot gets the same clip name.
 */
using System;
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

[System.Serializable]
public class EffectAnimationClip
{
    /// <summary>
    /// Either slot may stay null; the loop skips null slots as well as null entries.
    /// </summary>
    public tk2dSpriteAnimator anim = null;
    public SpriteAnimator anim1 = null;
    public string animName;
}

public class EffectPlaytk2dSpriteAnimatorAnimation : Effect
{

    public EffectAnimationClip[] components;

    public bool setEnable = false;

    public override void LaunchEffect()
    {
        for (int i = 0; i < components.Length; i++) {
            if(components[i] != null && components[i].anim != null) {
                // enabled is set before Play, so with setEnable left at false the animator is told
                // to play while it is disabled.
                components[i].anim.enabled = setEnable;
                components[i].anim.Play(components[i].animName);
            }
            if (components[i] != null && components[i].anim1 != null)
            {
                components[i].anim1.enabled = setEnable;
                components[i].anim1.Play(components[i].animName,0,10,true);
            }
        }

    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
