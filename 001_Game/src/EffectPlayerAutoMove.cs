/*
 * Puts the player into exploration mode, then starts the explore state machine's automatic walk
 * toward targetToMove. It passes along the cause-and-effect id held in
 * causseEffectToActivateAtFinish.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectPlayerAutoMove : Effect
{
    public Transform targetToMove;
    public string causseEffectToActivateAtFinish;

    public override void LaunchEffect()
    {
        var playerFsm = SelectorsManager.Player;
        playerFsm.SetExplorationMode();
        playerFsm.ExploreFSM.GoToPlayerExploreAutoMove(targetToMove.gameObject, causseEffectToActivateAtFinish);
    }
}
