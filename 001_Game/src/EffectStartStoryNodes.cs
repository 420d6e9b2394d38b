/*
 * Hands a StoryNodesComponent to the story nodes execution manager so that it starts running it.
 * This effect returns as soon as the manager has been called.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectStartStoryNodes : Effect
{
    public StoryNodesComponent storyNodesComponentToStart;



    public override void LaunchEffect()
    {
        StoryNodesExecutionManager.instance.StartStoryNodesExecution(storyNodesComponentToStart);
        
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
