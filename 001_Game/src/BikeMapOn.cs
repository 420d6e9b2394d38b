/*
 * Marks the player as riding on the bike map: on entry it resets its timer, keeps exploration
 * input disabled, switches the game director to its bike map state, and plays the bike and dialog
 * sounds.
 */
using Services.InputService.Handlers;
using ElreZo.StateMachine;
using UnityEngine;

public class BikeMapOn : State
{
    private float customTimer;
    private IExplorationHandler _inputHandler;
    
    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        customTimer = 0;
        _inputHandler = global::Services.Input.InputService.HandlerForExploration;
        _inputHandler.SetActiveState(false);
        SelectorsManager.GameDirector.GoToBikeMapState();
        Services.Audio.AudioService.PlaySound("SFX_Bike_Rast_On");
        Services.Audio.AudioService.PlaySound("UI_OpenDialog");
    }
}
