/*
 * Switches one named character into combat when the effect launches: the character is found by
 * name through SelectorsManager, and the first NpcFSM on it or its children gets GoToCombatState.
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

public class EffectGameCharacterToCombat : Effect
{
    public string characterName;

    public override void LaunchEffect()
    {
        
        SelectorsManager
            .GetGameCharacterByName(characterName)
            .GetComponentInChildren<NpcFSM>()
            .GoToCombatState();
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
