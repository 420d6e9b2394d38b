/*
 * Sends the first PlayerExploreStatesManager under the player into its bike map state machine.
 */
using StoryNodesTool;
using UnityEngine;

public class EffectStartBikeMap : Effect
{
    public override void LaunchEffect()
    {
        SelectorsManager.Player.GetComponentInChildren<PlayerExploreStatesManager>().GoToBikeMapStateMachine();
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
