/*
 * Writes a story-node variable by name, always as a string. Readers such as
 * SensorStoryNodesVariable fetch it back as an int, a float or a string.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSetStoryNodeVariableValue : Effect
{

    public string varName;
    public string varValue;

    public override void LaunchEffect()
    {
        StoryNodesVariables.instance.SetVariable(varName, varValue);
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
