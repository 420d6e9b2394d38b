using Assets.Game.Combat.Common.Scripts.CombatCorridorFlow;
using EZObjectPools;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.CombatCorridorFlow.States;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// A combat corridor: the "CombatCorridorFlow" machine (ReadyToNext with its "GoCanvas",
    /// Combating) and under "Blocks" its blocks in order, each with its camera anchors and its
    /// waves (a combat wave of enemy definitions and player lines, wait, sound, toggle, auto move).
    /// The scene adds the flow's callback.
    /// </summary>
    public static class Corridor
    {
        public static GameObject Build()
        {
            var flow = new GameObject("CombatCorridorFlow");
            var states = Child(flow, "States");
            var ready = Child(states, "ReadyToNext");
            ready.AddComponent<ReadyToNext>();
            Child(ready, "GoCanvas").AddComponent<Canvas>();
            Child(states, "Combating").AddComponent<Combating>();
            Child(flow, "Blocks");
            return flow;
        }

        /// <summary>A block of type T between the camera anchors; its waves are added under "Waves".</summary>
        public static T Block<T>(GameObject flow, string name, Vector2 topLeft, Vector2 bottomRight) where T : CorridorBlock
        {
            var block = Child(flow.transform.Find("Blocks").gameObject, name);
            var anchors = Child(block, CorridorBlock.CAMERA_ANCHORS_NAME);
            Child(anchors, CorridorBlock.TOP_LEFT_ANCHOR_NAME).transform.position = topLeft;
            Child(anchors, CorridorBlock.BOTTOM_RIGHT_ANCHOR_NAME).transform.position = bottomRight;
            Child(block, "Waves");
            var component = block.AddComponent<T>();
            component.corridorWaves = new CorridorWave[0];
            return component;
        }

        /// <summary>A trigger block's trigger: entering it with the player's hurt box starts the block's fight.</summary>
        public static void Trigger(TriggerCorridorBlock block, Vector3 position, Vector2 size)
        {
            var trigger = Child(Child(block.gameObject, TriggerCorridorBlock.TRIGGERS_NAME), "Trigger");
            trigger.transform.position = position;
            var box = trigger.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            trigger.AddComponent<BlockTrigger>();
        }

        /// <summary>Adds a wave to the block, after its others, as the block lists them.</summary>
        public static T Wave<T>(CorridorBlock block, string name) where T : CorridorWave
        {
            var wave = Child(block.transform.Find("Waves").gameObject, name).AddComponent<T>();
            var waves = new CorridorWave[block.corridorWaves.Length + 1];
            block.corridorWaves.CopyTo(waves, 0);
            waves[waves.Length - 1] = wave;
            block.corridorWaves = waves;
            return wave;
        }

        /// <summary>A combat wave; its enemies and player lines are added with Enemy and Line.</summary>
        public static CombatWave Fight(CorridorBlock block, string name)
        {
            var wave = Wave<CombatWave>(block, name);
            wave.enemies = new EnemyDefinition[0];
            wave._spawnDefinitions = new SpawnDefinition[0];
            return wave;
        }

        /// <summary>An enemy of the pool, spawned at its place when the moment comes, that fights at once.</summary>
        public static EnemyDefinition Enemy(CombatWave wave, EZObjectPool pool, Vector3 position,
            SpawnDefinition.SpawnMoment moment, int afterDefeated = 0)
        {
            var enemy = Spawn<EnemyDefinition>(wave, "Enemy", position, moment, afterDefeated);
            enemy.pool = pool;
            enemy.spawnStrategy = SpawnDefinition.SpawnStrategy.SPAWN_AND_COMBAT;
            var enemies = new EnemyDefinition[wave.enemies.Length + 1];
            wave.enemies.CopyTo(enemies, 0);
            enemies[enemies.Length - 1] = enemy;
            wave.enemies = enemies;
            return enemy;
        }

        /// <summary>A line the player says when the moment comes.</summary>
        public static PlayerDialogWave Line(CombatWave wave, string textKey, SpawnDefinition.SpawnMoment moment, int afterDefeated = 0)
        {
            var line = Spawn<PlayerDialogWave>(wave, "PlayerDialog", Vector3.zero, moment, afterDefeated);
            line.textKey = textKey;
            return line;
        }

        static T Spawn<T>(CombatWave wave, string name, Vector3 position, SpawnDefinition.SpawnMoment moment, int afterDefeated) where T : SpawnDefinition
        {
            var go = Child(wave.gameObject, name);
            go.transform.position = position;
            var spawn = go.AddComponent<T>();
            spawn.spawnMoment = moment;
            spawn.appearWhenDefeatedCountEqualOrMore = afterDefeated;
            var definitions = new SpawnDefinition[wave._spawnDefinitions.Length + 1];
            wave._spawnDefinitions.CopyTo(definitions, 0);
            definitions[definitions.Length - 1] = spawn;
            wave._spawnDefinitions = definitions;
            return spawn;
        }
    }
}
