/*
 * Leaves the bike map: on entry it hides the bike map UI and asks the bike to dismount. Once the
 * dismount callback runs, it resets the bike, shows the player sprite and shadow again, and
 * returns the game director to exploration.
 */
using ElreZo.StateMachine;
using UnityEngine;

public class BikeMapExit : State
{
    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        SelectorsManager.BikeMapElementsUI.SetParentElementsActive(false);
        SelectorsManager.rastBike.OnDismount(OnDismountedFromBike);
    }

    private static void SetPlayerSpriteVisible(bool setActive)
    {
        var player = SelectorsManager.Player.ExploreFSM;
        player.ShadowTr.gameObject.SetActive(setActive);
        player.SpriteTr.gameObject.SetActive(setActive);
    }

    private static void OnDismountedFromBike()
    {
        SelectorsManager.rastBike.OnEmpty();
        SetPlayerSpriteVisible(true);
        SelectorsManager.GameDirector.GoToExplorationState();
    }
    

}
