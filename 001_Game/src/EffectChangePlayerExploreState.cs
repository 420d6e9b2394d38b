/*
 * Puts the player state machine into exploration mode first, then has its
 * PlayerExploreStatesManager child switch to the state named playerState.
 */
using UnityEngine;
using Game.Player;

public class EffectChangePlayerExploreState : Effect
{
   
    public string playerState;
    public override void LaunchEffect()
    {
        //Obtenemos playerMachine
        PlayerStatesMachine playerStatesMachine = SelectorsManager.Player;
        //Le introducimos el cambio
        playerStatesMachine.SetExplorationMode();
        playerStatesMachine.GetComponentInChildren<PlayerExploreStatesManager>().SetStateByName(playerState);

    
       
    }
}
