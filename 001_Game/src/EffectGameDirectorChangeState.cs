/*
 * Maps a state chosen in the inspector to the matching transition on the game director. A story
 * effect can use it to move the whole game between exploration, combat, cinematic, in-game
 * cinematic, pause and bike-fight modes.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectGameDirectorChangeState : Effect
{
    /// <summary>
    /// Unity stores the chosen member as its integer, so reordering or inserting members changes
    /// what existing scenes and prefabs select.
    /// </summary>
    public enum DirectorStates
    {
        ExplorationState,
        CombatState,
        CinematicState,
        InGameCinematicState,
        PauseState,
        BikeFightState,
    }

    public DirectorStates targetState = DirectorStates.ExplorationState;


    public override void LaunchEffect()
    {
        if (targetState == DirectorStates.ExplorationState)
        {
            SelectorsManager.GameDirector.GoToExplorationState();
        }
        else if (targetState == DirectorStates.CombatState)
        {
            SelectorsManager.GameDirector.GoToCombatState();
        }
        else if (targetState == DirectorStates.CinematicState)
        {
            SelectorsManager.GameDirector.GoToCinematicState();
        }
        else if(targetState == DirectorStates.InGameCinematicState)
        {
            SelectorsManager.GameDirector.GoToInGameCinematicState();
        }
        else if (targetState == DirectorStates.PauseState)
        {
            // Pause has no GoTo method on the director, so it goes through the director's playing
            // state machine instead.
            SelectorsManager.GameDirector.PlayingFSM.Pause();
        }
        else if (targetState == DirectorStates.BikeFightState)
        {
            SelectorsManager.GameDirector.GoToBikeFightState();
        }
    }
}
