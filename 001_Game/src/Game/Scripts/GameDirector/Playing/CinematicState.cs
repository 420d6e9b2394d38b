/*
 * Starts a scripted cinematic. It copies the configured animation and cause-and-effect names into
 * the camera's CinematicCameraState. It then locks the player into exploration's basic interaction
 * state and switches the camera to cinematic. Both names are written before GoToCinematicState is
 * called.
 */
using Game.Player;
using ElreZo.StateMachine;
using Game.Scene;

namespace Game.Scripts.GameDirector.Playing
{
    public class CinematicState : State
    {
        /// <summary>
        /// Empty by default; the value is copied unchanged into
        /// CinematicCameraState.animationToLaunch on every enter.
        /// </summary>
        public string animationToLaunch = "";
        public string causeEffectToLauch = "";

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            SetCinematicAnimationToLaunch();
            SetCauseEffectToLaunch();
            SelectorsManager.Player.SetExplorationMode();
            // The explore manager must first switch to the basic interaction machine before that
            // machine is told to enter its basic interaction state.
            SelectorsManager.Player.GetComponentInChildren<PlayerExploreStatesManager>().GoToBasicinteractionStateMachine();
            SelectorsManager.Player.GetComponentInChildren<BasicinteractionStateMachine>().GoToBasicInteractionState();
            SelectorsManager.CameraStatesManager.GoToCinematicState();
        }

        private void SetCinematicAnimationToLaunch()
        {
            SelectorsManager.CameraStatesManager.GetComponentInChildren<CinematicCameraState>().animationToLaunch =
                animationToLaunch;    
        }

        private void SetCauseEffectToLaunch()
        {
            SelectorsManager.CameraStatesManager.GetComponentInChildren<CinematicCameraState>().causeEffectToLauch =
                causeEffectToLauch;
        }
    }
}
