/*
 * Coordinates the labyrinth scene by placing the player at startup, moving the player between
 * rooms through doors, and restoring position after a terminal visit. On a normal start the player
 * enters the central room. After a return from the Terminal scene, the player goes back to the
 * saved room and position. Every room change goes through RoomSystem, which activates the room and
 * picks combat or exploring. The A* grid graph and the map then follow the new room. Before a
 * terminal is used, static fields store the room, the player position and the central light
 * status. When the return request carries the opened-door argument and a light changed, a small
 * state machine switches to its door-opening state.
 */
using DG.Tweening;
using Game.Combat.Common.Scripts;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Player;
using Game.Save;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.CentralRoom;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.LabyrinthSystemStates;
using Outriders.Events;
using CYVANO.FancyCameraTransitions;
using ScrapRiders.GameGUI.ControlButtons;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.System
{
    /// <summary>
    /// Expected on the same GameObject as RoomSystem, since Awake fetches it with GetComponent and
    /// RoomSystem fetches this component the same way.
    /// </summary>
    public class LabyrinthSystem : MonoBehaviour
    {
        [Tooltip(tooltip: "Used only in editor")]
        public Room testRoom;
        /// <summary>
        /// Assigned in the inspector. Awake passes it to the door-opening state, and it is queried
        /// for light status around terminal use.
        /// </summary>
        [SerializeField]
        private CentralRoomCustomBehaviour _centralRoomCustomBehaviour;
        /// <summary>
        /// Replaced in Start by a scene lookup by name, so any inspector value is overwritten.
        /// </summary>
        [HideInInspector]
        public GameObject playerLifeBar;
        /// <summary>
        /// Draws the fade during door transitions and is disabled once each transition completes.
        /// </summary>
        public Camera transitionsCamera;
        private Map.LabyrinthMap _map;
        private RoomSystem _roomSystem;
        /// <summary>
        /// These three fields are static, so they outlive this instance while the Terminal scene is
        /// loaded. OnAboutToUseATerminal writes them and OnBackToSceneFromTerminal reads them when
        /// the scene starts again.
        /// </summary>
        private static string _previousRoomBeforeTerminalName;
        private static CentralRoomCustomBehaviour.CurrentLightStatus _previousLightStatus;
        private static Vector3 _previousPlayerPosition;
        private bool _comingFromTerminalScene;

        /// <summary>
        /// Holds the normal and door-opening states, which are selected by name.
        /// </summary>
        private InlineFsm _fsm;
        private NormalState _normalState;
        private ManagingCentralDoorOpened _managingCentralDoorOpened;
        /// <summary>
        /// Fetched from transitionsCamera the first time a door transition completes, then reused.
        /// </summary>
        private TransitionRender _transitionRender;

        /// <summary>
        /// Only gathers references and builds the state machine; Start relies on _roomSystem and
        /// _map being set here. If no object is named LabyrinthMap, GameObject.Find returns null
        /// and the GetComponent call throws.
        /// </summary>
        private void Awake()
        {
            _roomSystem = GetComponent<RoomSystem>();
            _map = GameObject.Find(name: "LabyrinthMap")
                .GetComponent<Map.LabyrinthMap>();
            _fsm = new InlineFsm();
            _normalState = new NormalState(labyrinthSystem: this);
            _managingCentralDoorOpened = new ManagingCentralDoorOpened(labyrinthSystem: this,
                centralRoomCustomBehaviour: _centralRoomCustomBehaviour);
            _fsm.AddState(state: _normalState);
            _fsm.AddState(state: _managingCentralDoorOpened);
        }

        private void Start()
        {
            // The central room must be a child at Rooms/CentralRoom, and it is the starting room
            // of a normal scene open.
            var centralRoom = transform.Find(n: "Rooms/CentralRoom")
                .GetComponent<Room>();
            // Each room's visited flag comes from this session's record before any room is
            // entered.
            _roomSystem.RefreshVisitedStatus();
            SelectorsManager.CameraStatesManager.GoToFollowingGameCharacter();
            playerLifeBar = GameObject.Find(name: "PlayerLifeBar_Labyrinth");
            // The entry path depends only on the name of the previously loaded scene.
            if (Scene.Management.PreviousScene == "Terminal")
            {
                OnBackToSceneFromTerminal();
            }
            else
            {
                OnOpenSceneNormally(startingRoom: centralRoom);
            }
            // The normal state is set even when the terminal path is about to switch to the door
            // state; that switch runs later, from a tween callback.
            _fsm.SetCurrentState(name: _normalState.Name);
        }

        /// <summary>
        /// Puts the player at the room's start position with no rotation, then enters the room with
        /// no door, so RoomSystem decides combat with a null door.
        /// </summary>
        private void OnOpenSceneNormally(Room startingRoom)
        {
            PlayerStatesMachine player = SelectorsManager.Player;
            var startPosition = startingRoom.startPosition;
            player.transform.SetPositionAndRotation(position: startPosition,
                rotation: Quaternion.identity);
            SetCurrentRoom(newRoom: startingRoom);
        }

        /// <summary>
        /// Restores what OnAboutToUseATerminal saved. It uses RoomSystem's teleport entry instead
        /// of SetCurrentRoom, so the room resumes in exploring and no combat starts.
        /// </summary>
        private void OnBackToSceneFromTerminal()
        {
            PlayerStatesMachine player = SelectorsManager.Player;
            // The player lands below the saved position: 2 units for Room33 and 3 for any other
            // room. For example, a saved (10, 5, 0) outside Room33 gives (10, 2, 0). The camera is
            // still aimed at the unshifted position.
            int yOffset = _previousRoomBeforeTerminalName == "Room33" ? 2 : 3;
            player.transform.SetPositionAndRotation(position: _previousPlayerPosition - new Vector3(0, yOffset),
                rotation: Quaternion.identity);
            var room = _roomSystem.FindRoomByName(roomName: _previousRoomBeforeTerminalName);
            _roomSystem.OnTeleportToRoomPosition(newRoom: room,
                cameraPosition: _previousPlayerPosition);
            UpdateAStartGridGraphProperties(room: room);
            _map.Refresh(currentRoom: room);

            // Only a return requested with this argument checks the central room lights; any other
            // return ends here.
            if (SelectorsManager.GameDirector.latestSceneChangeRequest.arguments.stringValue !=
                "From_Labyrinth_Terminal_Opened_Door_Part")
            {
                return;
            }

            DOTween.Sequence()
                .AppendCallback(() =>
                {
                    // Compares the light status saved before the terminal with the current one. If
                    // the result has any active light, its colour is given to the door state
                    // before that state is entered.
                    CentralRoomCustomBehaviour.CurrentLightStatus changes =
                        _previousLightStatus.GetChangesFrom(other: _centralRoomCustomBehaviour
                            .GetCurrentLightStatus());
                    if (changes.IsAnyLightActive())
                    {
                        _managingCentralDoorOpened.colorToAnimate =
                            _centralRoomCustomBehaviour.GetColorBasedOnDifference(currentLightStatus: changes);
                        _fsm.SetCurrentState(name: "ManagingDoorOpened");
                        _centralRoomCustomBehaviour.OnOpenedCentralDoorPart();
                    }

                    // Reset to default so the saved status is used for one return only.
                    _previousLightStatus = default;
                });
        }

        /// <summary>
        /// Must run before leaving for the Terminal scene, because the return path restores exactly
        /// these three values.
        /// </summary>
        public void OnAboutToUseATerminal()
        {
            _previousRoomBeforeTerminalName = _roomSystem.ActiveRoom.name;
            _previousPlayerPosition = SelectorsManager.Player.transform.position;
            _previousLightStatus = _centralRoomCustomBehaviour.GetCurrentLightStatus();
        }

        /// <summary>
        /// Uses no instance state. It blocks input, hides the interaction UI and returns the player
        /// to free exploration movement while a door is used.
        /// </summary>
        public static void OnAboutToUseDoor(Door door)
        {
            Services.Input.InputService.Disable();
            SelectorsManager.InteractionElementsUI.SetParentElementsActive(isActive: false);
            SelectorsManager.Player.ExploreFSM.GoToPlayerExploreFreeMove();
        }

        /// <summary>
        /// Input and interaction UI stay off for the whole transition. The room switch happens at
        /// the black point between the fade out and the fade back, and input returns only in
        /// OnComplete.
        /// </summary>
        public void OnUsedDoor(Door door)
        {
            Services.Input.InputService.Disable();
            // The destination is the linked door's room, and the player appears at that door's
            // spawn position.
            Door linkedDoor = door.linkedDoor;
            PlayerStatesMachine player = SelectorsManager.Player;
            SelectorsManager.InteractionElementsUI.SetParentElementsActive(isActive: false);
            _map.Hide();
            player.SetCombatMode();
            // door.room is the room being left. It stays active through the fade out, and
            // SetCurrentRoom later deactivates every room except the destination.
            door.room.gameObject.SetActive(value: true);
            // Keeps the same door from being triggered again during the transition.
            door.CanBeOpened = false;
            FCT.Sequence(transitionsCamera)
                .Append(FCT.Fade(null, Color.black, null, null),
                    0.2f)
                .AppendCallback(callback: () =>
                {
                    // Passing linkedDoor lets RoomSystem choose the camera side for wide rooms. It
                    // also lets the room's behaviour decide about combat for that door.
                    SetCurrentRoom(newRoom: linkedDoor.room, usedDoor: linkedDoor);
                    player.CombatFSM._selector.Transform.position = linkedDoor.SpawnPosition;
                })
                .AppendInterval(seconds: .2f)
                .Append(FCT.Fade(null, Color.black, null, null)
                        .SetBackwards(backward: true),
                    0.2f)
                .OnComplete(onComplete: () =>
                {
                    // After the fade back, the transitions camera is turned off, its _Fade value
                    // is reset to 0 and input is restored.
                    transitionsCamera.enabled = false;
                    if (!_transitionRender)
                    {
                        _transitionRender = transitionsCamera.GetComponent<TransitionRender>();
                    }

                    _transitionRender.SetFloat(key: "_Fade",
                        value: 0);
                    Services.Input.InputService.Enable();
                })
                .Play();
        }

        /// <summary>
        /// Reached from RoomSystem's exploring state on the map button. It does nothing while the
        /// map is already shown or the game is paused.
        /// </summary>
        public void OnOpenMap()
        {
            Scripts.GameDirectorMachine gameDirector = SelectorsManager.GameDirector;
            if (_map.IsVisible || gameDirector.IsGamePaused())
            {
                return;
            }

            _map.Show();
        }

        /// <summary>
        /// Shared room switch for the scene start and for door use, where usedDoor is null at scene
        /// start. RoomSystem activates the room and picks its state, then the pathfinding grid and
        /// the map follow.
        /// </summary>
        private void SetCurrentRoom(Room newRoom,
            Door usedDoor = null)
        {
            _roomSystem.OnNewActiveRoom(newRoom: newRoom,
                usedDoor: usedDoor);
            UpdateAStartGridGraphProperties(room: newRoom);
            _map.Refresh(currentRoom: newRoom);
        }

        /// <summary>
        /// Re-centres the first A* graph on the room and rescans it with 0.5-unit nodes; the cast
        /// throws if that graph is not a GridGraph. The default 90 by 50 grid covers 45 by 25 world
        /// units. Without an aStartCenterPosition, the centre falls 2 units below the room's
        /// position.
        /// </summary>
        private static void UpdateAStartGridGraphProperties(Room room)
        {
            Pathfinding.GridGraph cachedAStarGridGraph =
                (Pathfinding.GridGraph)SelectorsManager.AStarPath.graphs[0];
            Vector3 cameraPosition = room.aStartCenterPosition
                ? room.aStartCenterPosition.position
                : room.transform.position - new Vector3(0, y: 2);
            cachedAStarGridGraph.center = cameraPosition;
            cachedAStarGridGraph.SetDimensions(width: room.gridGraphSize.x,
                depth: room.gridGraphSize.y,
                nodeSize: 0.5f);
            cachedAStarGridGraph.Scan();
        }

        /// <summary>
        /// Called when the camera move to the central room ends, and switches the state machine to
        /// the state named NORMAL.
        /// </summary>
        public void MoveCameraToCentralRoomAnimationFinished()
        {
            _fsm.SetCurrentState(name: "NORMAL");
        }
    }
}
