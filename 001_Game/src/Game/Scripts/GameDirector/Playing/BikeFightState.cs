/*
 * Entering this director state puts the player into bike-fight mode and switches the camera to its
 * sensor-driven state.
 */
using Game.Player;
using ElreZo.StateMachine;

namespace Game.Scripts.GameDirector.Playing
{
    public class BikeFightState : State
    {
        private PlayerStatesMachine playerStatesMachine;

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            playerStatesMachine = SelectorsManager.Player;
            playerStatesMachine.SetBikeFightMode();

            SelectorsManager.CameraStatesManager.GoToDependingOnSensorsState();
        }
    }
}
