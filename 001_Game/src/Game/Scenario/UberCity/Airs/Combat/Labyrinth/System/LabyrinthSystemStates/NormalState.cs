/*
 * Default labyrinth state named "NORMAL": entering it only switches the camera back to following
 * the game character, and it has no exit action.
 */
using Game.Scripts.Camera;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using static ElreZo.StateMachine.InlineFsm;

namespace Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.LabyrinthSystemStates
{
    public class NormalState : State
    {
        public const string STATE_NAME = "NORMAL";

        public NormalState(LabyrinthSystem labyrinthSystem)
        {
            Name = STATE_NAME;
            OnEnter = (fsm) => { SelectorsManager.CameraStatesManager.GoToFollowingGameCharacter(); };
        }
    }
}
