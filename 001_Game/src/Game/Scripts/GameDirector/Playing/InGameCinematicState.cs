/*
 * Freezes player control for a cinematic played inside the level. It disables the character's XY
 * movement and the interactive sensor, and parks the player in exploration's basic interaction
 * state. It then switches the camera to its in-game cinematic state and rescans pathfinding. This
 * state has no exit override, so movement and the sensor are not re-enabled here.
 */
using Game.Player;
using ElreZo.StateMachine;
using UnityEngine;
using Game.GUIComponents;
using Game.Scene;

namespace Game.Scripts.GameDirector.Playing
{
    public class InGameCinematicState : State
    {
        private PlayerStatesMachine playerStatesMachine;
        private PlayerMovementXY movementXY;
        private GameCharacter rastCharacter;

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            playerStatesMachine = SelectorsManager.Player;
            rastCharacter = SelectorsManager.PlayerCharacter;
            movementXY = rastCharacter.GetComponentInChildren<PlayerMovementXY>();
            movementXY.enabled = false;
            SelectorsManager.InteractiveSensor.enabled = false;
            playerStatesMachine.SetExplorationMode();
            playerStatesMachine.GetComponentInChildren<PlayerExploreStatesManager>().GoToBasicinteractionStateMachine();
            playerStatesMachine.GetComponentInChildren<BasicinteractionStateMachine>().GoToBasicInteractionState();
            SelectorsManager.CameraStatesManager.GoToIngameCinameticState();
            AstarPath.active.Scan();
        }

        public override void PerformUpdate()
        {
        }
    }
}
