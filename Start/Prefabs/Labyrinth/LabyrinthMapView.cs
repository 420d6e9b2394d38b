using Game.Scenario.UberCity.Airs.Combat.Labyrinth.Map;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs.Labyrinth
{
    /// <summary>
    /// The labyrinth's map, "LabyrinthMap": under its mask a miniature of each room (named as the
    /// room, 4 units apart as the rooms are 100 apart), the exit key, and a connection for each
    /// pair of linked doors, hidden until both rooms are visited.
    /// </summary>
    public static class LabyrinthMapView
    {
        public static LabyrinthMap Build(RoomSystem roomSystem, Room[] rooms, Door[] doors)
        {
            var map = new GameObject(LabyrinthMap.GameObject_Name);
            var mask = Child(map, "Mask");
            mask.AddComponent<SpriteMask>().sprite = Resources.Load<Sprite>("Labyrinth/MapMask");
            var miniatures = Child(mask, "Rooms");
            foreach (var room in rooms)
            {
                var miniature = Child(miniatures, room.name);
                miniature.transform.localPosition = new Vector3(room.transform.position.x / 25f, 0f);
                miniature.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Labyrinth/Map/" + room.name);
                miniature.AddComponent<MapRoom>().room = room;
            }
            Child(map, "ExitKey").SetActive(false);
            var connections = Child(Child(map, "DoorConnections"), "Connections");
            foreach (var door in doors)
            {
                if (!door.IsRight) continue;
                var connection = Child(connections, door.room.name + "-" + door.linkedDoor.room.name);
                var link = connection.AddComponent<DoorConnection>();
                link.door1 = door;
                link.door2 = door.linkedDoor;
                connection.SetActive(false);
            }
            var component = map.AddComponent<LabyrinthMap>();
            component.roomSystem = roomSystem;
            return component;
        }
    }
}
