using System.Linq;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The cause and effects a scene places under its "Triggers": areas the player walks into (a
    /// trigger box whose SensorColliderDetects looks for the player's "Rast" collider), and doors,
    /// whose EffectChangeScene is also the spawner that the other scene's door names.
    /// </summary>
    public static class Zones
    {
        /// <summary>A cause and effect under "Triggers" with the given sensors and no effects yet; it stays armed while its sensors hold.</summary>
        public static CauseAndEffect Cause(string id, params Sensor[] sensors)
        {
            var cause = Child(GameObject.Find("Triggers"), id).AddComponent<CauseAndEffect>();
            cause.id = id;
            cause.mySensors = sensors;
            cause.effects = new Effect[0];
            cause.autoResetAfterEffect = false;
            return cause;
        }

        /// <summary>The sensor of an area under "Triggers" that holds while the player stands in it.</summary>
        public static SensorColliderDetects Area(string name, Vector2 position, Vector2 size)
        {
            var go = Child(GameObject.Find("Triggers"), name);
            go.transform.position = position;
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            var sensor = go.AddComponent<SensorColliderDetects>();
            sensor.idToDetect = "Rast";
            return sensor;
        }

        /// <summary>Adds an effect to the cause and effect, after the ones it has.</summary>
        public static T Effect<T>(CauseAndEffect cause) where T : Effect
        {
            var effect = cause.gameObject.AddComponent<T>();
            cause.effects = cause.effects.Append(effect).ToArray();
            return effect;
        }

        /// <summary>
        /// A door to another scene, 1 wide and 4 high: walking in loads the scene with the door's
        /// transition id; arriving from a door with that id places the player at spawn.
        /// </summary>
        public static EffectChangeScene Door(string transitionId, string scene, Vector2 position, Vector2 spawn, bool lookRight)
        {
            var door = Effect<EffectChangeScene>(Cause("DoorTo" + scene, Area("DoorTo" + scene + "Area", position, new Vector2(1f, 4f))));
            door.sceneToLoad = scene;
            door.transitionId = transitionId;
            door.lookRight = lookRight;
            door.positionToSpawn = Child(door.gameObject, "Spawn").transform;
            door.positionToSpawn.position = spawn;
            return door;
        }
    }
}
