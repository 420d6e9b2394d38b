/*
 * FSM state that plays a cutscene at the central room. It takes over the camera and input, shows
 * the room from its CinematicPosition and lights colorToAnimate. If the light status is complete,
 * it also opens the boss door, records story step 2 and saves. It then puts back the camera,
 * player and life bar, re-enables room interactions and tells labyrinthSystem the animation
 * finished; input returns only when the state exits.
 */
using DG.Tweening;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.CentralRoom;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.Camera;
using static ElreZo.StateMachine.InlineFsm;
using UnityEngine;

namespace Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.LabyrinthSystemStates
{
    public class ManagingCentralDoorOpened : State
    {
        public const string STATE_NAME = "ManagingDoorOpened";
        /// <summary>
        /// This is assigned from outside after construction and OnEnter uses it, so it must be set
        /// before the state is entered.
        /// </summary>
        public GameObject colorToAnimate;

        public ManagingCentralDoorOpened(LabyrinthSystem labyrinthSystem,
            CentralRoomCustomBehaviour centralRoomCustomBehaviour)
        {
            Name = STATE_NAME;
            OnEnter = (fsm) =>
            {
                var currentStatus = centralRoomCustomBehaviour.GetCurrentLightStatus();
                var cameraGroup = SelectorsManager.CameraGroup;
                // The camera goes to a managed state and input stays off for the whole cutscene,
                // and OnExit is what restores input.
                SelectorsManager.CameraStatesManager.GoToManagedState(null);
                Services.Input.InputService.Disable();
                var player = SelectorsManager.Player;
                colorToAnimate.SetActive(false);
                var startingRoom = labyrinthSystem.transform.Find("Rooms/CentralRoom");
                startingRoom.gameObject.SetActive(true);
                var cinematicPosition = startingRoom.Find("CinematicPosition").position;
                // The camera position is captured now so the camera can be returned to it at the
                // end.
                var currentPosition = cameraGroup.Position;
                var bossDoorAnimator = centralRoomCustomBehaviour.doorSpriteAnimator;
                var openAnimation = bossDoorAnimator.collection.GetAnimationByName("Open");
                var animationDuration = openAnimation.GetTotalDuration();
                var roomSystem = labyrinthSystem.GetComponent<RoomSystem>();
                roomSystem.ToggleActiveRoomInteractions(false);
                // On the complete path with a 1.2 s Open animation, the camera jumps at 1 s, the
                // part lights at 2 s, the door opens at 3 s, the story step is saved at 4.2 s and
                // everything is restored at 6.2 s. Otherwise the restore happens at 4 s.
                var sequence = DOTween.Sequence()
                    .AppendInterval(1f).AppendCallback(() =>
                    {
                        cameraGroup.Position = cinematicPosition;
                        player.gameObject.SetActive(false);
                        labyrinthSystem.playerLifeBar.SetActive(false);
                    })
                    .AppendInterval(1f).AppendCallback(() =>
                    {
                        Services.Audio.AudioService.PlaySound(centralRoomCustomBehaviour.openDoorPartSound,
                            colorToAnimate);
                        colorToAnimate.SetActive(true);
                    });
                if (currentStatus.IsComplete())
                {
                    sequence.AppendInterval(1f).AppendCallback(() =>
                        {
                            Debug.Log(animationDuration);
                            Services.Audio.AudioService.PlaySound(centralRoomCustomBehaviour.openCentralDoorSound,
                                bossDoorAnimator.gameObject);
                            Game.Combat.Feedback.ShakeCamera(4, 10, animationDuration, animationDuration);
                            centralRoomCustomBehaviour.doorSpriteAnimator.Play("Open");
                        })
                        .AppendInterval(animationDuration).AppendCallback(() =>
                        {
                            StoryStepManager.instance.SetStoryStep("terminal_labyrinth_central_door", 2);
                            SaveLoadManager.SaveCurrentStatusToFile();
                        });
                }
                else
                {
                    // Without a complete status, the save happens immediately on entry, not at the
                    // end of the sequence.
                    SaveLoadManager.SaveCurrentStatusToFile();
                }

                sequence.AppendInterval(2f).AppendCallback((() =>
                    {
                        cameraGroup.Position = currentPosition;
                        player.gameObject.SetActive(true);
                        labyrinthSystem.playerLifeBar.SetActive(true);
                        startingRoom.gameObject.SetActive(false);
                    }))
                    .OnComplete(() =>
                    {
                        // Room interactions come back only after the whole sequence completes.
                        roomSystem.ToggleActiveRoomInteractions(true);
                        labyrinthSystem.MoveCameraToCentralRoomAnimationFinished(); 
                    });
            };
            OnExit = (fsm) => { Services.Input.InputService.Enable(); };
        }
    }
}
