/*
 * Sets the named story line to the given step through StoryStepManager; step defaults to 0.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSetStoryStep : Effect
{
    public string storyLine;
    public int step = 0;

    public override void LaunchEffect()
    {
        StoryStepManager.instance.SetStoryStep(storyLine, step);
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
