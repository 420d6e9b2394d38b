/*
 * Resurrects a named character in combat by finding it through SelectorsManager and calling
 * Resurrect on the first NpcFSM on it or its children.
 */
using DG.Tweening;
using NonPlayableCharacters;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectNpcCombatResurrect : Effect
{
    public string characterName;

    public override void LaunchEffect()
    {
        
        SelectorsManager
            .GetGameCharacterByName(characterName)
            .GetComponentInChildren<NpcFSM>()
            .Resurrect();
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
