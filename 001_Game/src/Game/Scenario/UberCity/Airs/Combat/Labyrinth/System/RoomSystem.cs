/*
 * Tracks room state for the labyrinth: the active room, whether it is in combat or exploration,
 * and which rooms were visited or completed. Two records are kept. A saved RoomStatus goes through
 * GameSaver on changes, while a static session RoomStatus sits alongside static session life,
 * bullets and picked items. These static values survive scene reloads, and the Player_Dead event
 * resets them. Entering a room deactivates the others, sets the camera position, size and limits,
 * then picks Combating or Exploring. Combating hands over to Exploring once no enemy is active,
 * which can mark the room completed and reopens its doors and terminals.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using Game.Combat.Common.Scripts;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Player;
using Game.Save;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours;
using Outriders.Events;
using ScrapRiders.GameGUI.ControlButtons;
using ElreZo.StateMachine;
using UnityEngine;
using AK.Wwise;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System;
using UnityEngine.Serialization;

namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.System
{
    /// <summary>
    /// Controlador global das salas da Labyrinth.
    /// Responsável pela persistência, origem do controle do <see cref="Scripts.Camera.CameraGroup"/> 
    /// e por alguns estados da sala (explorando, combatendo).
    /// </summary>
    public class RoomSystem : MonoBehaviour
    {
        /// <summary>
        /// Only the names of these Wwise events are passed to the audio service when combat or
        /// exploration begins.
        /// </summary>
        public AK.Wwise.Event combatMusic;
        public AK.Wwise.Event explorationMusic;
        /// <summary>
        /// Supplies the action id whose button press opens the map while exploring.
        /// </summary>
        public PlatformKeyPadSetter mapKeyPadSetter;
        public GameGUI.Combat.PlayerLifeBar playerLifeBar;
        /// <summary>
        /// Shown while exploring and hidden during combat.
        /// </summary>
        public GameObject mapTipUi;

        /// <summary>
        /// On entry, the active room is marked completed in both records and saved whenever its
        /// behaviour allows; the default behaviour always allows it. Any room that goes straight to
        /// exploring is therefore completed on entry, including rooms without enemies. Doors and
        /// terminals are then enabled.
        /// </summary>
        private class Exploring : InlineFsm.State
        {
            public const string NAME = "Exploring";

            private readonly RoomSystem _roomSystem;

            public Exploring(RoomSystem roomSystem)
            {
                Name = NAME;
                _roomSystem = roomSystem;
                OnEnter = fsm =>
                {
                    if (roomSystem.ActiveRoom.customBehaviour.ShouldMarkAsCompleted())
                    {
                        roomSystem._roomStatus.AddCompletedRoom(roomSystem.ActiveRoom.name);
                        _sessionRoomStatus.AddCompletedRoom(roomSystem.ActiveRoom.name);
                        roomSystem.PersistRoomStatus();
                    }
                    
                    roomSystem.ToggleActiveRoomInteractions(true);
                    SelectorsManager.Player.SetCombatMode();
                    Services.Audio.AudioService.PlaySound(soundName: roomSystem.explorationMusic.Name);
                    roomSystem.mapTipUi.SetActive(value: true);
                };
                OnUpdate = fsm =>
                {
                    // Polled every frame through RoomSystem.Update. LabyrinthSystem ignores the
                    // press while the map is visible or the game is paused.
                    if (Services.Input.InputService.RawInputLink.GetButtonDown(buttonId: roomSystem.mapKeyPadSetter.rewiredAction))
                    {
                        if (roomSystem)
                        {
                            roomSystem._labyrinthSystem.OnOpenMap();
                        }
                    }
                };
            }
        }

        /// <summary>
        /// On entry, each enemy not yet defeated is reset and started, doors and terminals are
        /// locked and combat music plays. Each frame it waits until the player's combat selector is
        /// idle or moving and no enemy is active, then hands over to Exploring.
        /// </summary>
        private class Combating : InlineFsm.State
        {
            public const string NAME = "Combating";

            public Combating(RoomSystem roomSystem)
            {
                Name = NAME;

                OnEnter = fsm =>
                {
                    foreach (EnemyDefinition enemyDefinition in roomSystem.ActiveRoom.enemyDefinitions)
                    {
                        // Defeated enemies are skipped, so re-entering a room restarts only the
                        // remaining ones.
                        if (!enemyDefinition.IsDefeated)
                        {
                            enemyDefinition.Reset();
                            enemyDefinition.StartFight();
                        }
                    }

                    roomSystem.ActiveRoom.customBehaviour.OnCombatStarted();
                    roomSystem.ToggleActiveRoomInteractions(false);
                    SelectorsManager.Player.SetCombatMode();
                    Services.Audio.AudioService.PlaySound(soundName: roomSystem.combatMusic
                        .Name);
                    roomSystem.mapTipUi.SetActive(value: false);
                };
                OnUpdate = fsm =>
                {
                    PlayerStatesMachine playerStatesMachine = SelectorsManager.Player;
                    // No completion check happens while the player is in any other action, so
                    // combat ends only after that action finishes.
                    if (!playerStatesMachine.CombatFSM._selector.IsIdleOrMoving)
                        return;
                    // An empty enemy list counts as finished, because Any returns false.
                    bool existsAnyEnemyStillActiveOrWaiting = roomSystem.ActiveRoom.enemyDefinitions.Any(
                        predicate: enemyDefinition =>
                        {
                            return enemyDefinition.IsActive;
                        });
                    if (existsAnyEnemyStillActiveOrWaiting)
                    {
                        return;
                    }

                    // Switching to exploring runs its OnEnter: the room may be marked completed and
                    // its doors and terminals reopen.
                    roomSystem.OnCombatFinished();
                };
            }
        }

        private InlineFsm _inlineFsm;
        private Room[] _rooms;
        /// <summary>
        /// Persistent record, loaded in Awake and saved after each room entry and each completion.
        /// </summary>
        private RoomStatus _roomStatus;
        public Room ActiveRoom { get; private set; }
        private LabyrinthSystem _labyrinthSystem;
        /// <summary>
        /// Starts true and is set again on player death, so the next Start restores full life and
        /// zero bullets.
        /// </summary>
        private static bool _needsToFetchSessionData = true;
        /// <summary>
        /// Built once, when the type is first used, from the profile current at that moment.
        /// </summary>
        private static readonly string SAVE_FOLDER_NAME = $"/Story/profile_{GeneralSettings.currentProfile}/AIRS/Labyrinth/";
        private const string SAVE_FILE_NAME = "_rooms";

        /// <summary>
        /// Unique ids of items picked up this session, hidden again whenever their room is entered.
        /// </summary>
        private static Dictionary<string, bool> _pickedItems;
        private static RoomStatus _sessionRoomStatus;
        /// <summary>
        /// Updated on hits and pickups, and applied to the player in every Start.
        /// </summary>
        private static int _sessionLifePoints;
        private static int _sessionBulletCount;

        /// <summary>
        /// Builds both states, collects every room including inactive ones, registers player event
        /// handlers and loads the saved record; a missing save gives an empty one. Session
        /// containers are created only when null, so after a death they start empty and otherwise
        /// carry over. Room.OnUsedDoor needs the LabyrinthSystem reference set on each room here.
        /// </summary>
        private void Awake()
        {
            _inlineFsm = new InlineFsm();
            _inlineFsm.AddState(state: new Exploring(roomSystem: this));
            _inlineFsm.AddState(state: new Combating(roomSystem: this));
            _rooms = GetComponentsInChildren<Room>(includeInactive: true);

            EventQueue.instance.AddListener(eventKey: "Player_Dead",
                callback: OnPlayerDeath);
            EventQueue.instance.AddListener(eventKey: "Player_Pick_An_Item",
                callback: OnPlayerPickedAnItem);
            EventQueue.instance.AddListener(eventKey: "Player_Received_Hit",
                callback: OnPlayerReceivedHit);

            if (_sessionRoomStatus == null)
            {
                _sessionRoomStatus = new RoomStatus();
            }

            if (_pickedItems == null)
            {
                _pickedItems = new Dictionary<string, bool>();
            }

            _roomStatus = GameSaver<RoomStatus>.Load(category: SAVE_FOLDER_NAME,
                    fileName: SAVE_FILE_NAME) ??
                          new RoomStatus();
            _labyrinthSystem = GetComponent<LabyrinthSystem>();
            foreach (var room in _rooms)
            {
                room.labyrinthSystem = _labyrinthSystem;
            }
        }
        
        /// <summary>
        /// On the first load or after a death, FetchSessionData first sets life to the maximum and
        /// bullets to 0. The session values are then applied to the player and the life bar is
        /// refreshed.
        /// </summary>
        private void Start()
        {
            if (_needsToFetchSessionData)
            {
                FetchSessionData();
            }
            
            SelectorsManager.PlayerCharacter.SetTotalHealthPoints(_sessionLifePoints);
            SelectorsManager.Player.BulletCollection.SetTotal(_sessionBulletCount);
            FindObjectOfType<GameGUI.Combat.PlayerLifeBar>()
                .RefreshLifePoints();
        }

        /// <summary>
        /// Passes the same static method groups used in Awake; delegates to the same static method
        /// compare equal, so each removal matches its registration.
        /// </summary>
        private void OnDestroy()
        {
            EventQueue.instance.RemoveListener(eventKey: "Player_Dead",
                callback: OnPlayerDeath);
            EventQueue.instance.RemoveListener(eventKey: "Player_Pick_An_Item",
                callback: OnPlayerPickedAnItem);
            EventQueue.instance.RemoveListener(eventKey: "Player_Received_Hit",
                callback: OnPlayerReceivedHit);
        }

        /// <summary>
        /// Clears session progress: the next Awake creates an empty session record and pick list,
        /// and the next Start restores full life.
        /// </summary>
        private static void OnPlayerDeath(Outriders.Events.Event eventData)
        {
            _sessionRoomStatus = null;
            _pickedItems = null;
            _needsToFetchSessionData = true;
        }

        /// <summary>
        /// Stores the bullet count on every pickup. The item is remembered only if it has a
        /// UniqueID, and a repeated id is ignored.
        /// </summary>
        private static void OnPlayerPickedAnItem(Outriders.Events.Event eventData)
        {
            _sessionBulletCount = SelectorsManager.Player.BulletCollection.Remaining;

            var pickableObject = eventData.data as IPickableObject;
            if (pickableObject == null) return;

            if (!pickableObject.gameObject.TryGetComponent<Scripts.Components.UniqueID>(out var uniqueId)) return;

            if (!_pickedItems.ContainsKey(key: uniqueId.value))
            {
                _pickedItems.Add(key: uniqueId.value,
                    value: true);
            }
        }

        /// <summary>
        /// Stores current life after every hit so it carries over to the next scene load.
        /// </summary>
        private static void OnPlayerReceivedHit(Outriders.Events.Event eventData)
        {
            _sessionLifePoints = SelectorsManager.PlayerCharacter.GetCurrentLife();
        }
        
        private static void FetchSessionData()
        {
            _sessionLifePoints = SelectorsManager.Player.Character.GetMaxLife();
            _sessionBulletCount = 0;
            _needsToFetchSessionData = false;
        }

        /// <summary>
        /// Called from LabyrinthSystem.Start. A room counts as visited only if it was entered this
        /// session, even when the saved record lists it.
        /// </summary>
        internal void RefreshVisitedStatus()
        {
            foreach (Room room in _rooms)
            {
                room.visited = IsVisitedAtThisSession(roomName: room.name);
            }
        }

        /// <summary>
        /// Runs the state machine only once a room is active and a state is set; the first room
        /// entry from LabyrinthSystem.Start provides both.
        /// </summary>
        private void Update()
        {
            if (!ActiveRoom)
            {
                return;
            }

            if (_inlineFsm?.CurrentState == null)
            {
                return;
            }

            _inlineFsm.Update();
        }

        /// <summary>
        /// Locks the active room's doors and terminals while the map is open; OnClosedMap unlocks
        /// them.
        /// </summary>
        public void OnOpenMap()
        {
            ToggleActiveRoomInteractions(status: false);
        }

        public void OnClosedMap()
        {
            ToggleActiveRoomInteractions(status: true);
        }

        /// <summary>
        /// Serializable record used for both the saved file and the session. Both lists behave as
        /// sets of room names, because adds skip names already present.
        /// </summary>
        [global::System.Serializable]
        public class RoomStatus
        {
            public List<string> visitedRooms = new List<string>();
            public List<string> completedRooms = new List<string>();
			
			public void AddVisitedRoom(string roomName)
            {
                if (visitedRooms.Contains(item: roomName)) return;
                visitedRooms.Add(item: roomName);
            }

            public void AddCompletedRoom(string roomName)
            {
                if (completedRooms.Contains(item: roomName)) return;
                completedRooms.Add(item: roomName);
            }

            public bool RoomIsAlreadyVisited(string roomName)
            {
                return visitedRooms.Contains(item: roomName);
            }

            public bool RoomIsAlreadyCompleted(string roomName)
            {
                return completedRooms.Contains(item: roomName);
            }

            /// <summary>
            /// Lists visited rooms, then completed rooms, one name per line between marker lines.
            /// </summary>
            public string DebugString()
            {
                StringBuilder stringBuilder = new StringBuilder();

                stringBuilder.AppendLine(value: "--- START VISITED ROOMS --->");
                foreach (string visitedRoom in visitedRooms)
                {
                    stringBuilder.AppendLine(value: visitedRoom);
                }

                stringBuilder.AppendLine(value: "<--- VISITED ROOMS END ---");

                stringBuilder.AppendLine(value: "--- START COMPLETED ROOMS --->");
                foreach (string completedRoom in completedRooms)
                {
                    stringBuilder.AppendLine(value: completedRoom);
                }

                stringBuilder.AppendLine(value: "<--- COMPLETED ROOMS END ---");

                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// The room being left is told through the door on its own side, which is the linked door
        /// of the one used to arrive. Visited and completed flags are read before being updated, so
        /// SetStatus sees the state from before this entry.
        /// </summary>
        internal void OnNewActiveRoom(Room newRoom, Door usedDoor)
        {
            if (ActiveRoom)
            {
                ActiveRoom.customBehaviour.OnLeftRoom(usingDoor: usedDoor ? usedDoor.linkedDoor : null);
            }

            ActiveRoom = newRoom;
            bool wasRoomAlreadyVisited = ActiveRoom.visited;
            // A CompletedAtSession room fights again after a death clears the session record,
            // while a CompletedAtLeastOneTime room stays done.
            bool wasAlreadyCompleted = CanRoomBeConsideredAsCompleted(roomName: ActiveRoom.name);
            newRoom.visited = true;
            _sessionRoomStatus.AddVisitedRoom(roomName: newRoom.name);
            _roomStatus.AddVisitedRoom(roomName: newRoom.name);
            // Saves on every entry, even when the name was already listed.
            PersistRoomStatus();

            foreach (Room room in _rooms)
            {
                room.gameObject.SetActive(value: newRoom == room);
            }

            Scripts.Camera.CameraGroup cameraGroup = SelectorsManager.CameraGroup;
            cameraGroup.Position = newRoom.GetCameraPosition(door: usedDoor);
            cameraGroup.OrthographicSize = newRoom.cameraOrthographicSize;

            Scripts.Camera.FreeCameraLimits.IFreeCameraLimits freeCameraLimits =
                SelectorsManager.FreeCameraLimits;
            // All four limit transforms must exist; if Find returns null, reading its position
            // throws.
            freeCameraLimits.Top = newRoom.TopLimit.position.y;
            freeCameraLimits.Right = newRoom.RightLimit.position.x;
            freeCameraLimits.Bottom = newRoom.BottomLimit.position.y;
            freeCameraLimits.Left = newRoom.LeftLimit.position.x;

            SetStatus(newRoom: newRoom,
                wasRoomAlreadyVisited: wasRoomAlreadyVisited,
                wasAlreadyCompleted: wasAlreadyCompleted,
                usedDoor: usedDoor);
            // The custom behaviour hears about the entry only after the combat decision and state
            // change.
            newRoom.customBehaviour.OnEnteredInRoom(usingDoor: usedDoor);
            // Runs after the room is activated, so items picked up earlier this session are hidden
            // again.
            DisableAlreadyPickedItemsAtSession();
        }

        /// <summary>
        /// Entry used after a terminal: the left room gets no callback, and the visit is recorded
        /// only in the session record. With wasAlreadyCompleted set to true, SetStatus always picks
        /// Exploring, whose entry still runs the completion and save logic.
        /// </summary>
        internal void OnTeleportToRoomPosition(Room newRoom, Vector3 cameraPosition)
        {
            ActiveRoom = newRoom;
            newRoom.visited = true;
            _sessionRoomStatus.AddVisitedRoom(roomName: newRoom.name);

            foreach (Room room in _rooms)
            {
                room.gameObject.SetActive(value: newRoom == room);
            }

            Scripts.Camera.FreeCameraLimits.IFreeCameraLimits freeCameraLimits = SelectorsManager.FreeCameraLimits;
            freeCameraLimits.Top = newRoom.TopLimit.position.y;
            freeCameraLimits.Right = newRoom.RightLimit.position.x;
            freeCameraLimits.Bottom = newRoom.BottomLimit.position.y;
            freeCameraLimits.Left = newRoom.LeftLimit.position.x;

            Scripts.Camera.CameraGroup mainCamera = SelectorsManager.CameraGroup;
            FollowingGameCharacterState cameraStdState = SelectorsManager.CameraStatesManager
                .GetState<FollowingGameCharacterState>(stateName: nameof(FollowingGameCharacterState));
            // The camera goes to the given position clamped to the new room's limits, which is why
            // the limits are set first.
            mainCamera.Position = cameraStdState.ClampPositionInsideCameraLimits(finalPos: cameraPosition);
            mainCamera.OrthographicSize = newRoom.cameraOrthographicSize;

            SetStatus(newRoom: newRoom,
                wasRoomAlreadyVisited: true,
                wasAlreadyCompleted: true,
                usedDoor: null);
            newRoom.customBehaviour.OnBackFromTerminal();
            DisableAlreadyPickedItemsAtSession();
        }

        /// <summary>
        /// Only direct children of an Elements child are checked. The pick list is null between a
        /// death and the next Awake.
        /// </summary>
        private void DisableAlreadyPickedItemsAtSession()
        {
            if (_pickedItems == null)
            {
                return;
            }

            Transform elementsToVerify = ActiveRoom.transform.Find(n: "Elements");

            if (!elementsToVerify)
            {
                return;
            }

            foreach (Transform elementToVerify in elementsToVerify)
            {
                GameObject elementObject = elementToVerify.gameObject;
                if (!elementObject.TryGetComponent<Scripts.Components.UniqueID>(out var uniqueID))
                {
                    continue;
                }

                if (_pickedItems.ContainsKey(key: uniqueID.value))
                {
                    elementObject.SetActive(value: false);
                }
            }
        }

        public bool IsVisited(string roomName)
        {
            return _roomStatus.RoomIsAlreadyVisited(roomName: roomName);
        }

        public bool IsVisitedAtThisSession(string roomName)
        {
            return _sessionRoomStatus.RoomIsAlreadyVisited(roomName: roomName);
        }

        public bool IsCompleted(string roomName)
        {
            return _roomStatus.RoomIsAlreadyCompleted(roomName: roomName);
        }

        public bool IsCompletedAtSession(string roomName)
        {
            return _sessionRoomStatus.RoomIsAlreadyCompleted(roomName: roomName);
        }
        
        /// <summary>
        /// FindRoomByName returns null for an unknown name, and room names are GameObject names.
        /// Any enum value not listed counts as not completed.
        /// </summary>
        private bool CanRoomBeConsideredAsCompleted(string roomName)
        {
            Room room = FindRoomByName(roomName: roomName);
            switch (room.completedWhen)
            {
                case Room.CompletedWhen.CompletedAtSession:
                    return IsCompletedAtSession(roomName: roomName);
                case Room.CompletedWhen.CompletedAtLeastOneTime:
                    return IsCompleted(roomName: roomName);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Combat starts only when the room is not considered completed, has enemy definitions and
        /// its behaviour agrees for this door. For example, take a room with 3 enemies, completed
        /// earlier in a session that later ended in a death: CompletedAtSession gives Combating,
        /// while CompletedAtLeastOneTime gives Exploring.
        /// </summary>
        private void SetStatus(Room newRoom, bool wasRoomAlreadyVisited, bool wasAlreadyCompleted, Door usedDoor)
        {
            EnemyDefinition[] enemyDefinitions = newRoom.enemyDefinitions;
            _inlineFsm.SetCurrentState(name: !wasAlreadyCompleted && enemyDefinitions.Length > 0 &&
                                             newRoom.customBehaviour.ShouldCombatBeStarted(usingDoor: usedDoor)
                           ? Combating.NAME
                           : Exploring.NAME,
                restartIfTheSame: true);
        }

        /// <summary>
        /// Only the persistent record is written; the session record stays in memory.
        /// </summary>
        private void PersistRoomStatus()
        {
            GameSaver<RoomStatus>.Save(category: SAVE_FOLDER_NAME,
                fileName: SAVE_FILE_NAME,
                value: _roomStatus);
        }

        /// <summary>
        /// Called from Combating's update once the fight is over.
        /// </summary>
        private void OnCombatFinished()
        {
            _inlineFsm.SetCurrentState(name: Exploring.NAME);
        }

        /// <summary>
        /// Returns the first room whose GameObject name matches, or null.
        /// </summary>
        public Room FindRoomByName(string roomName)
        {
            return _rooms.FirstOrDefault(predicate: room => room.name == roomName);
        }

        /// <summary>
        /// Reaches only active doors, because Room.doors skips inactive ones, but reaches every
        /// terminal, inactive ones included.
        /// </summary>
        public void ToggleActiveRoomInteractions(bool status)
        {
            foreach (Door door in ActiveRoom.doors)
            {
                door.CanBeOpened = status;
            }

            foreach (var computer in ActiveRoom.computer)
            {
                computer.CanBeUsed = status;
            }
        }

        public static void DeleteSavedStatus()
        {
        }
    }
}
