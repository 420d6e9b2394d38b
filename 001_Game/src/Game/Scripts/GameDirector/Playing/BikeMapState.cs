/*
 * Activates the bike map UI parent elements when the director enters this state.
 */
using ElreZo.StateMachine;

namespace Game.Scripts.GameDirector.Playing
{
    public class BikeMapState : State
    {
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            SelectorsManager.BikeMapElementsUI.SetParentElementsActive(true);
        }
    }
}
