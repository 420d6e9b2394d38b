/*
 * Stores an animation name and a cause-and-effect id on the director's CinematicState. It only
 * writes those two fields; switching the director into that state is left to other effects.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSelectCinematicToPlay : Effect
{
    public string animation;
    public string causeEffect;

    public override void LaunchEffect()
    {
        var state = SelectorsManager.GameDirector.GetComponentInChildren<CinematicState>();
        state.animationToLaunch = animation;
        state.causeEffectToLauch = causeEffect;
    }
}
