/*
 * Draws the labyrinth's pause map, where rooms and door links are child objects under a sprite
 * mask and are revealed as rooms get visited. Awake caches the rooms and links, and Start hides
 * the map and every unvisited room. Refresh must run for the current room before Show, because
 * Show centres on the room that Refresh picked. While the map is shown, Update follows the camera,
 * pans rooms and links together within limits that Refresh recomputes, and closes the map on the
 * use input. Show and Hide scale the contents in and out over 0.3 seconds, and Hide restores input
 * and notifies roomSystem when it ends.
 */
using System;
using System.Linq;
using DG.Tweening;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using Services.InputService.Handlers;
using UnityEngine;
using Room = Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.Room;
using ShortcutExtensions = DG.Tweening.ShortcutExtensions;

namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.Map
{
    public class LabyrinthMap : MonoBehaviour
    {
        public RoomSystem roomSystem;
        public const string GameObject_Name = "LabyrinthMap";

        private Transform _roomsTr;
        private Transform _doorConnectionsTr;
        private MapRoom[] _rooms;
        private MapRoom _currentMapRoom;
        private DoorConnection[] _doorConnections;
        private IMapHandler _mapInput;
        private Transform _tr;
        private Vector2 _spriteMaskSize;
        /// <summary>
        /// These panning limits in local position are rewritten by CalculateMovementRange on every
        /// Refresh, so any inspector values are replaced.
        /// </summary>
        public float xMinMovementRange;
        public float xMaxMovementRange;
        public float yMinMovementRange;
        public float yMaxMovementRange;
        /// <summary>
        /// This stays set during the close animation so that Update does not start a second Hide.
        /// </summary>
        private bool _hiding;
        private GameObject _labyrinthKey;
        
        private void Awake()
        {
            _tr = transform;
            var mask = _tr.Find("Mask");
            var maskSprite = mask.GetComponent<SpriteMask>().sprite;
            // This gives the mask size in world units: the pixel rect divided by pixels per unit.
            // For example, 800×600 px at 100 ppu gives 8×6.
            _spriteMaskSize = maskSprite.rect.size / maskSprite.pixelsPerUnit;
            _roomsTr = mask.Find("Rooms");
            _labyrinthKey = transform.Find("ExitKey").gameObject;
            LoadRooms();
            LoadDoorConnections();
        }

        private void LoadDoorConnections()
        {
            _doorConnectionsTr = _tr.Find("DoorConnections/Connections");
            // Passing true includes inactive children, so links that are still hidden can be found
            // and switched on later.
            _doorConnections = _doorConnectionsTr.GetComponentsInChildren<DoorConnection>(true);
        }

        private void LoadRooms()
        {
            // There is one entry per child of Rooms, in hierarchy order, and a child without a
            // MapRoom leaves a null entry.
            _rooms = new MapRoom[_roomsTr.childCount];
            for (int i = 0, max = _roomsTr.childCount; i < max; i++)
            {
                var mapRoom = _roomsTr.GetChild(i).GetComponent<MapRoom>();
                _rooms[i] = mapRoom;
            }
        }

        private void Start()
        {
            _mapInput = Services.Input.InputService.HandlerForMap;
            // The map object itself starts hidden, and the loop below still runs after this call
            // within the same Start.
            gameObject.SetActive(false);

            // Ocultamos las que no están activas al principio
            for (int i = 0, max = _rooms.Length; i < max; i++)
            {
                var room = _rooms[i];
                // A map room is shown only if roomSystem records its Room as visited, looked up by
                // the Room's name.
                room.gameObject.SetActive(roomSystem.IsVisited(room.room.name));
            }
        }

        public void Refresh(Room currentRoom)
        {
            // Reseteamos el "seleccionado" anterior.
            if (_currentMapRoom)
            {
                // The endless colour pulse on the previous room is killed before it is reset to
                // white; otherwise the tween would keep recolouring it.
                ShortcutExtensions.DOKill(_currentMapRoom.spriteRenderer, false);
                _currentMapRoom.spriteRenderer.color = Color.white;
            }

            // Activamos el nuevo "seleccionado".
            var mapRoom = Array.Find(_rooms, room => room.name == currentRoom.name);
            _currentMapRoom = mapRoom;
            _currentMapRoom.gameObject.SetActive(true);
            // This pulses white to green over 0.5 s, with -1 loops meaning forever and Yoyo
            // reversing each cycle.
            DOTweenModuleSprite.DOColor(_currentMapRoom.spriteRenderer, Color.green, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InFlash);

            Transform roomToAdd = _roomsTr.Find(currentRoom.name);
            if (roomToAdd) roomToAdd.gameObject.SetActive(true);

            // Activamos todas las conexiones de las puertas de esta sala
            foreach (Door door in currentRoom.doors)
            {
                // A door with no linked door, or one leading to an unvisited room, draws no link,
                // so links appear only between two visited rooms.
                if (!door.linkedDoor) continue;
                if (!door.linkedDoor.room.visited) continue;
                ActivateConnectionForRooms(currentRoom,
                    door.linkedDoor.room);
            }


            // Ranges are recomputed after the current room is activated so that its position
            // counts, and then the zoom follows the room.
            CalculateMovementRange();
            UpdateZoomForRoom(currentRoom);
        }

        public bool IsVisible => gameObject.activeSelf;

        public void Show()
        {
            roomSystem.OnOpenMap();
            // ResetPosition reads _currentMapRoom, so Refresh must have been called before Show.
            ResetPosition();
            FollowCamera();
            gameObject.SetActive(true);
            // Game input is disabled while the map is open, and Update reads the map handler
            // instead.
            Services.Input.InputService.Disable();
            Services.Input.InputService.HandlerForUI.Disable();
            SelectorsManager.InteractionElementsUI.SetParentElementsActive(false);
            SelectorsManager.Player.ExploreFSM.GoToPlayerExploreFreeMove();

            Vector3 zHalfScale = new Vector3(1f, 0f, 1f);
            // The contents start at zero height and grow back to full height together in 0.3 s,
            // and the exit key appears only once that animation ends.
            _roomsTr.localScale = zHalfScale;
            _doorConnectionsTr.localScale = zHalfScale;
            DOTween.Sequence()
                .Append(_roomsTr.DOScaleY(1f, 0.3f))
                .Join(_doorConnectionsTr.DOScaleY(1f, 0.3f))
                .OnComplete(() =>
                {
                    _labyrinthKey.SetActive(true);
                });
        }

        public void Hide()
        {
            _hiding = true;
            DOTween.Sequence()
                .Append(_roomsTr.DOScaleY(0f, 0.3f))
                .Join(_doorConnectionsTr.DOScaleY(0f, 0.3f))
                .OnComplete(() =>
                {
                    // This is read when the close animation ends, and roomSystem.OnClosedMap is
                    // notified only if the map was still active at that point.
                    var wasVisible = gameObject.activeSelf;
                    Services.Input.InputService.Enable();
                    Services.Input.InputService.HandlerForUI.Enable();
                    gameObject.SetActive(false);
                    if (wasVisible) roomSystem.OnClosedMap();
                    _hiding = false;
                });
        }

        private void FollowCamera()
        {
            var newPosition = SelectorsManager.CameraGroup.Position;
            // Z is zeroed so that only x and y follow the camera.
            newPosition.z = 0f;
            _tr.position = newPosition;
        }

        private void Update()
        {
            // The use button closes the map, and while _hiding is set, presses are ignored until
            // the close animation finishes.
            if (!_hiding && _mapInput.useIsPressedDown)
            {
                Hide();
                return;
            }

            FollowCamera();

            var valueToAdd = Vector3.zero;

            // Horizontal
            if (_mapInput.leftIsPressed)
            {
                // The contents move opposite to the pressed direction, so the view appears to
                // travel the pressed way over the map.
                valueToAdd.x = 1f;
            }
            else if (_mapInput.rightIsPressed)
            {
                valueToAdd.x = -1f;
            }
        
            // Vertical
            if (_mapInput.upIsPressed)
            {
                valueToAdd.y = -1f;
            }
            else if (_mapInput.downIsPressed)
            {
                valueToAdd.y = 1f;
            }

            if (valueToAdd != Vector3.zero) MoveMap(valueToAdd);
        }

        private void MoveMap(Vector3 amount)
        {
            // The pan speed is 15 local units per second, which is 0.25 units in a 1/60 s frame.
            var deltaResult = 15f * Time.deltaTime;
            var currentPosition = _roomsTr.localPosition;
            var newPosition = new Vector3(
                Mathf.Clamp(currentPosition.x + amount.x * deltaResult, xMinMovementRange, xMaxMovementRange),
                Mathf.Clamp(currentPosition.y + amount.y * deltaResult, yMinMovementRange, yMaxMovementRange)
            );
            // Both containers get the same position so that the links stay over their rooms.
            _roomsTr.localPosition = newPosition;
            _doorConnectionsTr.localPosition = newPosition;
        }

        private void ResetPosition()
        {
            // AnchorPos is the negated room position minus half its sprite size, and it is applied
            // to both containers so the map opens on the current room.
            var newPosition = _currentMapRoom.AnchorPos;
            _roomsTr.localPosition = newPosition;
            _doorConnectionsTr.localPosition = newPosition;
        }

        private void CalculateMovementRange()
        {
            // Inactive rooms map to MinValue or MaxValue so they never win Max or Min, which means
            // only visible rooms bound the panning.
            var maxY = _rooms.Max(r => r.gameObject.activeSelf ? r.transform.localPosition.y : float.MinValue);
            var maxX = _rooms.Max(r => r.gameObject.activeSelf ? r.transform.localPosition.x : float.MinValue);
            var minYPosition = _rooms.Min(r => r.gameObject.activeSelf ? r.transform.localPosition.y : float.MaxValue);
            var minXPosition = _rooms.Min(r => r.gameObject.activeSelf ? r.transform.localPosition.x : float.MaxValue);

            // For example, with an 8-wide mask, maxX 10, minX 0 and a 2-wide current room, xMin =
            // -4 - 10 + 2 = -12 and xMax = -4 + 8 - 2 - 0 - 2 = 0; the margins below then turn
            // these into -11 and -1.
            xMinMovementRange = -_spriteMaskSize.x / 2 - maxX + _spriteMaskSize.x / 4f;
            xMaxMovementRange = -_spriteMaskSize.x / 2 + _spriteMaskSize.x - _currentMapRoom.TextureWidth -
                                 minXPosition - _spriteMaskSize.x / 4f;
            yMinMovementRange = -_spriteMaskSize.y / 2 - maxY + _spriteMaskSize.y / 4f;
            yMaxMovementRange = -_spriteMaskSize.y / 2 + _spriteMaskSize.y - _currentMapRoom.TextureHeight -
                                 minYPosition - _spriteMaskSize.y / 4f;

            // Margenes
            xMinMovementRange += 1;
            xMaxMovementRange -= 1;
            yMinMovementRange += 1;
            yMaxMovementRange -= 1;
        }

        private void UpdateZoomForRoom(Room room)
        {
            // The whole map is scaled uniformly by the zoom the room defines.
            var zoom = room.GetMapZoomSize();
            _tr.localScale = new Vector3(zoom, zoom, zoom);
        }

        private void ActivateConnectionForRooms(UnityEngine.Object room1, UnityEngine.Object room2)
        {
            DoorConnection foundConnection = null;
            try
            {
                // A link matches whichever way round its doors were assigned. First throws when
                // nothing matches, and the catch turns that into a log message, leaving
                // foundConnection null.
                foundConnection = _doorConnections.First(
                    (doorConnection) =>
                        doorConnection.door1.room == room1 && doorConnection.door2.room == room2 ||
                        doorConnection.door1.room == room2 && doorConnection.door2.room == room1);
            }
            catch
            {
                Debug.Log($"Not found connection in the map between {room1} and {room2}");
            }


            if (foundConnection) foundConnection.gameObject.SetActive(true);
        }
    }
}
