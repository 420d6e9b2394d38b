using Game.CauseEffect;
using Start.Prefabs;
using Start.Prefabs.Terminal;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// Rast's room, where New Game begins: the gameplay root, the player, and the room's
    /// interactive elements and cause and effects.
    /// </summary>
    public static class RastRoom
    {
        public static void Register()
        {
            EngineLoop.AddScene("RastRoom", () =>
            {
                Gameplay.Root();
                Rast.Build(Vector3.zero);
                Terminals();
            });
        }

        /// <summary>
        /// The room's two terminals, each a cause and effect under "Triggers": walking into the
        /// sensor 4 units to the right opens RastRoomTerminal, 4 units to the left StorageTerminal;
        /// back from the terminal, the player stands at the effect's spawner, a step nearer the room's middle.
        /// </summary>
        static void Terminals()
        {
            var contents = TerminalContents.Index().contents;
            var triggers = GameObject.Find("Triggers");
            for (int side = -1; side <= 1; side += 2)
            {
                var content = contents[side > 0 ? 0 : 1];
                var trigger = Logo.Child(triggers, content.name);
                trigger.transform.position = new Vector3(4f * side, 0f);
                trigger.AddComponent<BoxCollider2D>().isTrigger = true;
                var sensor = trigger.AddComponent<SensorColliderDetects>();
                sensor.detectionMode = SensorColliderDetects.DetectMode.GameCharacterTeam;
                sensor.idToDetect = "Player";
                var effect = trigger.AddComponent<EffectOpenTerminal>();
                effect.terminalContent = content;
                effect.transitionId = content.name;
                effect.lookRight = side < 0;
                effect.positionToSpawn = Logo.Child(trigger, "Spawner").transform;
                effect.positionToSpawn.localPosition = new Vector3(-1.5f * side, 0f);
                var causeAndEffect = trigger.AddComponent<CauseAndEffect>();
                causeAndEffect.id = content.name;
                causeAndEffect.mySensors = new Sensor[] { sensor };
                causeAndEffect.effects = new Effect[] { effect };
            }
        }
    }
}
