using Assets.Game.Combat.Common.Scripts.CombatCorridorFlow;
using EZObjectPools;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scenario.BakersFarm.DumpSite.Scripts;
using Start.Prefabs;
using Start.Prefabs.Bosses;
using UnityEngine;
using static Start.Scenes.Logo;
using Moment = Game.Combat.Common.Scripts.CombatCorridorFlow.SpawnDefinition.SpawnMoment;

namespace Start.Scenes
{
    /// <summary>
    /// The bakers' dump site, a combat corridor: the gameplay root, the player, what combat adds
    /// (parameters and limits, the director entering CombatState, pools, HUD), the pickups,
    /// breakables, exploitable elements and hazards by where Rast starts, and the corridor flow
    /// with its callback: the entrance (a sound, a wait that holds Rast in combat), the fight (a
    /// checkpoint whose trigger starts two waves of bullies with Rast's lines and a gate opening
    /// between them; the second wave's last bully comes out of an alley as its first one falls),
    /// the Gemeliers' boss block (Bosses/GemeliersBoss.cs), the exit (Rast walking out). At the
    /// end its cause and effect goes back to exploration. The level's own scripts stand beside them.
    /// </summary>
    public static class DumpSite
    {
        public static void Register()
        {
            EngineLoop.AddScene("DumpSite", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-8f, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build(Bully.Prefab());
                CombatHud.Build();
                Elements();
                Level();
                Flow(GameObject.Find("EnemyPools/BW_Bully").GetComponent<EZObjectPool>());
            });
        }

        /// <summary>
        /// Before the fight, by where Rast starts: food, a bullet, a pipe, a crate and a fence;
        /// going left, a cliff; below, mud and a mine by a deposit; above, a conveyor belt,
        /// electrified ground and the environment trap (its beam, then its saw falling down that
        /// column); on the way right, grass and a raven.
        /// </summary>
        static void Elements()
        {
            CombatElements.Life(new Vector3(-9f, -1.5f));
            CombatElements.Bullet(new Vector3(-9f, 1.5f));
            CombatElements.Pipe(new Vector3(-7f, -1f));
            CombatElements.Container(new Vector3(-6f, 1.5f)).gameObject.AddComponent<Container>();
            CombatElements.Fence(new Vector3(-6f, -1.5f));
            CombatElements.SlowArea(new Vector3(-10f, -3f), new Vector2(2f, 1f));
            CombatElements.Mine(new Vector3(-12.5f, -3f), countingDown: false);
            CombatElements.Deposit(new Vector3(-13f, -4.5f));
            CombatElements.Cliff(new Vector3(-19.5f, 0f), new Vector2(1f, 2f), new Vector3(-16f, 0f));
            CombatElements.ConveyorBelt(new Vector3(-11f, 3f), new Vector2(2f, 1f));
            CombatElements.ElectroGround(new Vector3(-14f, 3f), new Vector2(1f, 1f));
            CombatElements.Trap(new Vector3(-17.5f, 3.5f), 3f);
            Scenery.Grass(new Vector3(-5f, 0f));
            Scenery.Raven(new Vector3(-2.5f, 0f));
        }

        /// <summary>
        /// The level's own scripts: the story step stored as the level starts, and the trash
        /// heaps before and behind the fighters.
        /// </summary>
        static void Level()
        {
            new GameObject("InitialStoryStepStorer").AddComponent<InitialStoryStepStorer>();
            foreach (var (x, type) in new[] { (-4f, Trash.ElmenentType.BACK), (8f, Trash.ElmenentType.FRONT) })
            {
                var trash = new GameObject("Trash");
                trash.transform.position = new Vector3(x, type == Trash.ElmenentType.BACK ? 5f : -5.5f);
                RastFighting.Renderer(trash);
                trash.AddComponent<Trash>().type = type;
            }
        }

        static void Flow(EZObjectPool bullies)
        {
            var flow = Corridor.Build();
            var entrance = Corridor.Block<TransitionCorridorBlock>(flow, "Entrance", new Vector2(-20f, 6f), new Vector2(-2f, -6f));
            Corridor.Wave<PlaySoundWave>(entrance, "Crane").soundKey = "SFX_Dump_Crane";
            Corridor.Wave<WaitTimeWave>(entrance, "Ready").waitSeconds = 1f;

            var fight = Corridor.Block<TriggerCorridorBlock>(flow, "Fight", new Vector2(-10f, 6f), new Vector2(10f, -6f));
            fight.isCheckpoint = true;
            Child(fight.gameObject, "CheckpointPosition").transform.position = new Vector3(-3f, 0f);
            Corridor.Trigger(fight, new Vector3(-1f, 0f), new Vector2(1f, 12f));
            var tommy = new GameObject("Tommy");
            fight.gameObject.AddComponent<SimpleCombatBlockListener>().tommyGameObject = tommy;
            var first = Corridor.Fight(fight, "FirstWave");
            Corridor.Enemy(first, bullies, new Vector3(2f, 0f), Moment.WHEN_FIGHT_STARTS);
            Corridor.Line(first, "dump_site_here_they_come", Moment.WHEN_FIGHT_STARTS);
            var gate = new GameObject("Gate");
            var open = Corridor.Wave<ToggleGameObjectWave>(fight, "OpenGate");
            open.target = gate;
            open.active = false;
            var second = Corridor.Fight(fight, "SecondWave");
            Corridor.Enemy(second, bullies, new Vector3(4f, 1f), Moment.WHEN_FIGHT_STARTS);
            Corridor.Alley(second, bullies, new Vector3(5f, 5f), new Vector3(7f, 5f), Moment.BASED_ON_DEFEATED_ENEMIES, 1, new Vector3(6f, -1f));
            Corridor.Line(second, "dump_site_last_ones", Moment.BASED_ON_DEFEATED_ENEMIES, 1);

            var boss = GemeliersBoss.Block(flow, 0f, 20f, 5f);

            var exit = Corridor.Block<TransitionCorridorBlock>(flow, "Exit", new Vector2(-2f, 6f), new Vector2(20f, -6f));
            var walkOut = Corridor.Wave<RastAutoMoveWave>(exit, "WalkOut");
            walkOut.targetTr = Child(exit.gameObject, "WalkOutPoint").transform;
            walkOut.targetTr.position = new Vector3(9f, 0f);

            var finished = flow.AddComponent<DumpSiteCombatFinished>();
            finished.causeEffectToEnable = Arena.DirectorChange("BackToExploration", EffectGameDirectorChangeState.DirectorStates.ExplorationState);
            finished.causeEffectToEnable.SetActive(false);
            finished.simpleCombatBlockListener = fight.GetComponent<SimpleCombatBlockListener>();
            finished.jackGameObject = new GameObject("Jack");
            finished.tommyGameObject = tommy;
            finished.firstCombatCorridorBlock = fight;
            finished.bossCombatCorridorBlock = boss;
            finished.gemeliersBlockListener = boss.GetComponent<GemeliersBlockListener>();
            flow.AddComponent<CombatCorridorFlow>();
        }
    }
}
