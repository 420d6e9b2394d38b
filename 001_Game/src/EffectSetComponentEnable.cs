/*
 * Sets enabled to setEnable on every MonoBehaviour in the array. An empty slot throws and leaves
 * the remaining entries unchanged.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSetComponentEnable : Effect
{
    public MonoBehaviour[] components;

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
