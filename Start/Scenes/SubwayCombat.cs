using Assets.Game.Combat.Common.Scripts.CombatCorridorFlow;
using EZObjectPools;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scenario.UberCity.IronPinUps;
using Game.Scenario.UberCity.IronPinUps.Elements.Train;
using Game.Scenario.UberCity.IronPinUps.Scripts;
using Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts;
using Game.Scripts.Components.SpriteAnimations;
using Start.Prefabs;
using UnityEngine;
using static Start.Scenes.Logo;
using Moment = Game.Combat.Common.Scripts.CombatCorridorFlow.SpawnDefinition.SpawnMoment;

namespace Start.Scenes
{
    /// <summary>
    /// The subway fight, a combat corridor on the Iron Pin-Ups' train: the train (its sound,
    /// started as the scene starts, and its shake every 4 s), and the flow with its callback: the
    /// wagon (a trigger; the bat girl and the karateka come in through its sliding door), the cut
    /// into the disco car, the disco (a checkpoint: its lights and dance music as Rast steps in,
    /// the karateka and the boxer, then the darkness: the ninjaka and the bat girl fought in a
    /// light circle over Rast, and the light coming back), and the boss door, which opens; Rast's
    /// feet in it end the flow, which loads SubwayCombatBoss.
    /// </summary>
    public static class SubwayCombat
    {
        public static void Register()
        {
            EngineLoop.AddScene("SubwayCombat", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-16f, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build(Enemy.Prefab(IronPinUps.BatGirl(Vector3.zero)), Enemy.Prefab(IronPinUps.Karateka(Vector3.zero)),
                    Enemy.Prefab(IronPinUps.Ninjaka(Vector3.zero)), Enemy.Prefab(IronPinUps.Boxer(Vector3.zero)));
                CombatHud.Build();
                Spawner.Stage();
                var train = new GameObject("Train");
                train.AddComponent<TrainFeel>();
                train.AddComponent<ShimaiTrain>().audioEvent = new AK.Wwise.Event("AMB_Ch5_IronPinups_Train");
                SubwayCombatBoss.StartAtEnter(train, "PlaySound");
                Flow();
            });
        }

        static EZObjectPool Pool(string name) => GameObject.Find("EnemyPools/" + name).GetComponent<EZObjectPool>();

        static void Flow()
        {
            var flow = Corridor.Build();
            var wagon = Corridor.Block<TriggerCorridorBlock>(flow, "Wagon", new Vector2(-20f, 6f), new Vector2(0f, -6f));
            Corridor.Trigger(wagon, new Vector3(-12f, 0f), new Vector2(1f, 12f));
            var doorWave = Corridor.Fight(wagon, "DoorWave");
            var door = Child(doorWave.gameObject, "Door").AddComponent<DoorSpawnElement>();
            door.spawnMoment = Moment.WHEN_FIGHT_STARTS;
            door.door = Child(door.gameObject, "SlidingDoor").transform;
            door.door.position = new Vector3(-8f, 4f);
            var enemies = Child(door.gameObject, CorridorBlock.ENEMIES_NAME);
            door.enemies = new SpawnDefinition[] { DoorEnemy(enemies, "IP_BatGirl", new Vector3(-7f, 1f)), DoorEnemy(enemies, "IP_Karateka", new Vector3(-9f, -1f)) };
            doorWave._spawnDefinitions = new SpawnDefinition[] { door };

            var cut = Corridor.Block<TransitionCorridorBlock>(flow, "ToTheDisco", new Vector2(-20f, 6f), new Vector2(0f, -6f));
            Child(Corridor.Wave<InToTheDiscoAnimation>(cut, "IntoTheDisco").gameObject, "Arrival").transform.position = new Vector3(3f, 0f);

            var disco = Corridor.Block<DiscoStartCombat>(flow, "Disco", new Vector2(0f, 6f), new Vector2(20f, -6f));
            disco.isCheckpoint = true;
            Child(disco.gameObject, "CheckpointPosition").transform.position = new Vector3(3f, 0f);
            Corridor.Trigger(disco, new Vector3(6f, 0f), new Vector2(1f, 12f));
            var elements = Child(disco.gameObject, "Elements");
            Child(elements, "Lights").SetActive(false);
            Darkness(Child(elements, "Darkness"));
            var dance = Corridor.Fight(disco, "Dance");
            Corridor.Enemy(dance, Pool("IP_Karateka"), new Vector3(10f, 0f), Moment.WHEN_FIGHT_STARTS);
            Corridor.Enemy(dance, Pool("IP_Boxer"), new Vector3(12f, -1f), Moment.WHEN_FIGHT_STARTS);
            var dark = Corridor.Wave<DarknessFight>(disco, "Darkness");
            dark.enemies = new EnemyDefinition[0];
            dark._spawnDefinitions = new SpawnDefinition[0];
            var onomatopoeia = Child(dark.gameObject, "Onomatopoeia");
            foreach (var word in new[] { "Land", "Step" })
            {
                var effect = new GameObject(word);
                effect.AddComponent<SpriteRenderer>();
                CombatPools.Pool(onomatopoeia, word, effect, 3);
            }
            // In the dark they are there at once, with no entrance.
            foreach (var (name, at) in new[] { ("IP_Ninjaka", new Vector3(12f, 1f)), ("IP_BatGirl", new Vector3(14f, -1f)) })
            {
                var enemy = Corridor.Enemy(dark, Pool(name), at, Moment.WHEN_FIGHT_STARTS);
                enemy.spawnStrategy = SpawnDefinition.SpawnStrategy.CUSTOM;
                enemy.spawningState = "ImmediateSpawn";
            }
            var light = Corridor.Wave<DarknessFightFinished>(disco, "LightReturns");
            light.enemies = new EnemyDefinition[0];
            light._spawnDefinitions = new SpawnDefinition[0];

            var exit = Corridor.Block<TransitionCorridorBlock>(flow, "BossDoor", new Vector2(0f, 6f), new Vector2(20f, -6f));
            var open = Corridor.Wave<OpenBossDoor>(exit, "OpenBossDoor");
            open.transform.position = new Vector3(18f, 0f);
            open.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1f, 4f);
            open.doorAnimator = Child(open.gameObject, "Door").AddComponent<SpriteAnimator>();
            open.doorAnimator.spriteRenderer = open.doorAnimator.gameObject.AddComponent<SpriteRenderer>();
            open.doorAnimator.collection = Clips.Collection(Clips.Once("DoorOpen"));
            open.playerDialogKey = "subway_boss_door";

            flow.AddComponent<SubwayCombatFinished>();
            flow.AddComponent<CombatCorridorFlow>();
        }

        /// <summary>An enemy behind the door, with the place it walks to.</summary>
        static EnemyDefinition DoorEnemy(GameObject enemies, string name, Vector3 position)
        {
            var enemy = Child(enemies, name).AddComponent<EnemyDefinition>();
            enemy.transform.position = position;
            enemy.pool = Pool(name);
            return enemy;
        }

        /// <summary>The darkness: the black over the screen and the light circle's mask with its filter.</summary>
        static void Darkness(GameObject darkness)
        {
            Child(darkness, "Black").AddComponent<SpriteRenderer>().enabled = false;
            var mask = Child(darkness, "Mask");
            mask.AddComponent<RectTransform>();
            var filter = Child(mask, "Filter");
            filter.AddComponent<RectTransform>();
            filter.AddComponent<SpriteRenderer>();
        }
    }
}
