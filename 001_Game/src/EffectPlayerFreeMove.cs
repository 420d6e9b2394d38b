/*
 * Returns the player to free movement: exploration mode is set first, then the first
 * PlayerExploreStatesManager under the player is sent to its free-move state.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectPlayerFreeMove : Effect
{
    public override void LaunchEffect()
    {
        var playerFsm = SelectorsManager.Player;
        playerFsm.SetExplorationMode();
        playerFsm.GetComponentInChildren<PlayerExploreStatesManager>().GoToPlayerExploreFreeMove();
    }
}
