using System.Reflection;
using Game.CauseEffect;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System;
using Game.Scripts.Components.SpriteAnimations;
using Game.Terminal.Terminals;
using TMPro;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs.Labyrinth
{
    /// <summary>
    /// The labyrinth's pieces: a room (its camera limits and start position), a door (its sprite
    /// and clips, the collider the player's feet stand in, the bar that fills while they do, and
    /// where the player comes out), and a terminal that opens a content the same way.
    /// </summary>
    public static class LabyrinthParts
    {
        /// <summary>Half a room's size: rooms are 40 by 22.5.</summary>
        const float HalfWidth = 20f, HalfHeight = 11.25f;

        public static Room Room(GameObject rooms, string name, float x)
        {
            var room = Child(rooms, name);
            room.transform.position = new Vector3(x, 0f);
            var limits = Child(room, "CameraLimits");
            Point(limits, "Top", 0f, HalfHeight);
            Point(limits, "Right", HalfWidth, 0f);
            Point(limits, "Bottom", 0f, -HalfHeight);
            Point(limits, "Left", -HalfWidth, 0f);
            Point(room, "StartPosition", 0f, -5f);
            return room.AddComponent<Room>();
        }

        /// <summary>A door at the room's left or right side ("Door_Left_..." or "Door_Right_..."), linked to the other room's door.</summary>
        public static Door Door(Room room, bool right, Door linked = null)
        {
            var door = Child(room.gameObject, (right ? "Door_Right_" : "Door_Left_") + (linked ? linked.room.name : "Next"));
            door.transform.localPosition = new Vector3(right ? HalfWidth - 2f : 2f - HalfWidth, -5f);
            var sprite = Child(door, "Sprite");
            sprite.AddComponent<SpriteRenderer>();
            var clips = Rast.Animations("Horizontal_Door_Idle", "Vertical_Door_Idle", "Horizontal_Door_Open", "Vertical_Door_Open");
            clips.animations[2].loopSettings.loopType = clips.animations[3].loopSettings.loopType = SpriteAnimator.LoopSettings.LoopType.Once;
            sprite.AddComponent<SpriteAnimator>().collection = clips;
            HoldToUse(door);
            Point(door, "SpawnPosition", right ? -4f : 4f, 0f);
            var component = door.AddComponent<Door>();
            component.room = room;
            if (linked)
            {
                component.linkedDoor = linked;
                linked.linkedDoor = component;
                linked.name = (linked.IsRight ? "Door_Right_" : "Door_Left_") + room.name;
            }
            return component;
        }

        /// <summary>A terminal in the middle of the room, 1 above its doors' row: standing at it opens the content's terminal.</summary>
        public static LabyrinthComputerInteractiveElement Computer(Room room, TerminalContent content, LabyrinthSystem system)
        {
            var computer = Child(room.gameObject, "Computer");
            computer.transform.localPosition = new Vector3(0f, -1f);
            HoldToUse(computer);
            var effect = computer.AddComponent<EffectOpenTerminal>();
            effect.terminalContent = content;
            effect.transitionId = content.name;
            var component = computer.AddComponent<LabyrinthComputerInteractiveElement>();
            component.effect = effect;
            Set(component, "labyrinthSystem", system);
            return component;
        }

        /// <summary>
        /// The "UseColliderDoor" a door, terminal or the big door fills while the player's feet
        /// stand in its collider: the collider, and the bar with its fill and text.
        /// </summary>
        public static void HoldToUse(GameObject parent)
        {
            var use = Child(parent, "UseColliderDoor");
            var collider = Child(use, "Collider").AddComponent<BoxCollider2D>();
            collider.isTrigger = true;
            collider.size = new Vector2(2f, 2f);
            var bar = Child(use, "Bar");
            Child(bar, "Fill");
            Child(bar, "Text").AddComponent<TextMeshPro>();
            bar.SetActive(false);
        }

        public static Transform Point(GameObject parent, string name, float x, float y)
        {
            var point = Child(parent, name).transform;
            point.localPosition = new Vector3(x, y);
            return point;
        }

        /// <summary>Sets a field the scene would serialize that its class keeps private.</summary>
        public static void Set(object component, string field, object value)
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }
    }
}
