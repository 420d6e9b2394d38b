using Assets.Game.Combat.Common.Scripts.CombatCorridorFlow;
using EZObjectPools;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scenario.BakersFarm.DumpSite.Scripts;
using Start.Prefabs;
using UnityEngine;
using static Start.Scenes.Logo;
using Moment = Game.Combat.Common.Scripts.CombatCorridorFlow.SpawnDefinition.SpawnMoment;

namespace Start.Scenes
{
    /// <summary>
    /// The bakers' dump site, a combat corridor: the gameplay root, the player, what combat adds
    /// (parameters and limits, the director entering CombatState, pools, HUD), the fight's
    /// elements, and the corridor flow with its callback: the entrance (a sound, Rast walking
    /// in, a wait that puts him back in combat), then the fight, a checkpoint whose trigger
    /// starts two waves of bullies (the second comes when the first one falls) with Rast's lines
    /// and a gate opening between them. At the end its cause and effect goes back to exploration.
    /// </summary>
    public static class DumpSite
    {
        public static void Register()
        {
            EngineLoop.AddScene("DumpSite", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-12f, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build(Bully.Prefab());
                CombatHud.Build();
                CombatElements.Life(new Vector3(-9f, -2f));
                CombatElements.Bullet(new Vector3(-9f, 2f));
                CombatElements.Pipe(new Vector3(-7f, -1f));
                CombatElements.Container(new Vector3(8f, 2f));
                Flow(GameObject.Find("EnemyPools/BW_Bully").GetComponent<EZObjectPool>());
            });
        }

        static void Flow(EZObjectPool bullies)
        {
            var flow = Corridor.Build();
            var entrance = Corridor.Block<TransitionCorridorBlock>(flow, "Entrance", new Vector2(-20f, 6f), new Vector2(-2f, -6f));
            Corridor.Wave<PlaySoundWave>(entrance, "Crane").soundKey = "SFX_Dump_Crane";
            var walkIn = Corridor.Wave<RastAutoMoveWave>(entrance, "WalkIn");
            walkIn.targetTr = Child(entrance.gameObject, "WalkInPoint").transform;
            walkIn.targetTr.position = new Vector3(-8f, 0f);
            Corridor.Wave<WaitTimeWave>(entrance, "Ready").waitSeconds = 1f;

            var fight = Corridor.Block<TriggerCorridorBlock>(flow, "Fight", new Vector2(-10f, 6f), new Vector2(10f, -6f));
            fight.isCheckpoint = true;
            Child(fight.gameObject, "CheckpointPosition").transform.position = new Vector3(-6f, 0f);
            Corridor.Trigger(fight, new Vector3(-4f, 0f), new Vector2(1f, 12f));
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
            Corridor.Enemy(second, bullies, new Vector3(6f, -1f), Moment.BASED_ON_DEFEATED_ENEMIES, 1);
            Corridor.Line(second, "dump_site_last_ones", Moment.BASED_ON_DEFEATED_ENEMIES, 1);

            var finished = flow.AddComponent<DumpSiteCombatFinished>();
            finished.causeEffectToEnable = Arena.DirectorChange("BackToExploration", EffectGameDirectorChangeState.DirectorStates.ExplorationState);
            finished.causeEffectToEnable.SetActive(false);
            finished.simpleCombatBlockListener = fight.GetComponent<SimpleCombatBlockListener>();
            finished.jackGameObject = new GameObject("Jack");
            finished.tommyGameObject = tommy;
            finished.firstCombatCorridorBlock = fight;
            flow.AddComponent<CombatCorridorFlow>();
        }
    }
}
