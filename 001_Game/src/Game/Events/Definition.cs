/*
 * Collects event-name strings in one place, grouped into nested classes for inventory, boss,
 * camera, combat level and system events, so code that sends an event and code that listens for it
 * can share one key per event.
 */
namespace Game.Events
{
    public static class Definition
    {
        public const string STEP_EVENT = "Character_Step";
        public const string CHARACTER_DODGE_EVENT = "Character_Dodge";
        public const string CHARACTER_LAND_EVENT = "Character_Land";

        public const string NPC_RECEIVED_HIT = "Npc_Received_Hit";
        public const string NPC_GRAB_THROWN = "Npc_Grab_Thrown";

        /// <summary>
        /// NPC death has two separate keys, one for the death and one for its completion; in both,
        /// the string value differs in form from the constant name.
        /// </summary>
        public const string NPC_DEAD_EVENT = "NPC_DEAD";
        public const string NPC_DEATH_COMPLETED = "NPC_DEAD_COMPLETED";
        public const string NPC_RESURRECTED = "NPC_RESURRECTED";
        
        public static class Inventory
        {
            public const string OPENED = "Inventory_Opened";
            public const string CLOSED = "Inventory_Closed";
        }
  
        public static class Boss
        {
            public const string DEAD = "BOSS_DEAD";
        }

        public static class Camera
        {
            public const string CAMERA_NEW_SENSOR_REACHED = "CameraPositionSensor";
        }

        public static class CombatLevel
        {
            public const string COMBAT_LEVEL_FINISHED_EVENT = "Combat_Level_Finished";
        }

        public static class System
        {
            /// <summary>
            /// Unlike its neighbours, this constant is named in PascalCase; its value is still an
            /// ordinary string key.
            /// </summary>
            public const string SceneLocalizedLabelsLoaded = "Scene_Localized_Labels_Loaded";
        }
    }
}
