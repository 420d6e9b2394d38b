/*
 * Sets the player state machine straight to the state named by playerState, with no mode change
 * beforehand.
 */
using UnityEngine;
using
    System.Collections;
using Game.Player;

public class EffectChangePlayerState : Effect
{

    public string playerState;
    public override void LaunchEffect()
    {
        PlayerStatesMachine playerStatesMachine = SelectorsManager.Player;
        //Le introducimos el cambio
        playerStatesMachine.SetCurrentState(playerState);


    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
