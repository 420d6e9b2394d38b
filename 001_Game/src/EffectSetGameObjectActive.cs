/*
 * Calls SetActive(setActive) on every GameObject listed. Children that are inactive in their own
 * right stay hidden after activation.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSetGameObjectActive : Effect
{
    public GameObject[] gameobjects;

    public bool setActive = false;

    public override void LaunchEffect()
    {
        for (int i = 0; i < gameobjects.Length; i++)
        {
            gameobjects[i].SetActive(setActive);
        }
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
