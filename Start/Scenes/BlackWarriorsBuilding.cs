using EZObjectPools;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using Game.Scenario.UberCity.BlackWarriorsCombat.Elevator.Scripts;
using Game.Scripts.GameDirector;
using Game.Scripts.PathFinding;
using NonPlayableCharacters.BW_Bully;
using Start.Prefabs;
using UnityEngine;
using UnityEngine.Events;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The Black Warriors' building, which their entrance level loads: the elevator fight. As the
    /// director finishes its start, the elevator's director puts Rast on the elevator, which rises
    /// under the camera's fixed view at (67.9, 26); two enemy lifts beside it bring bullies up one
    /// each trip (bald and masked, fighting from the slots of the player's battle circle), each
    /// jumping off onto the elevator; once all are down the elevator rises on and
    /// BlackWarriorsOffice is loaded.
    /// </summary>
    public static class BlackWarriorsBuilding
    {
        public static void Register()
        {
            EngineLoop.AddScene("BlackWarriorsBuilding", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(67.9f, 22f));
                Arena.Build(47.9f, 87.9f, 16f, 28f);
                CombatPools.Build(Bully.Prefab(BW_BullyFSM.Type.Bald, true), Bully.Prefab(BW_BullyFSM.Type.Black, true));
                CombatHud.Build();
                Spawner.Stage();
                GameObject.Find("Pathfinding").GetComponent<NavigationGraph>().SetCenter(new Vector3(67.9f, 22f));
                Elevator();
            });
        }

        static void Elevator()
        {
            Child(GameObject.Find("CameraGroup/CameraStatesManager/States"), "Managed").AddComponent<Game.Scripts.Camera.StateMachine.Managed>();
            var go = new GameObject("ElevatorCombatDirector");
            go.transform.position = new Vector3(67.9f, 32f);
            var director = go.AddComponent<ElevatorCombatDirector>();
            director.elevatorTr = Child(go, "Elevator").transform;
            director.aStarPath = GameObject.Find("Pathfinding").GetComponent<AstarPath>();
            director.enemyElevators = new[] { Lift(go, "EnemyElevatorLeft", -14f), Lift(go, "EnemyElevatorRight", 14f) };
            var enemies = Child(go, "Enemies");
            var bald = Pool("BW_BullyCircle", 4);
            var masked = Pool("BW_BullyMaskCircle", 2);
            // They come in this order, a masked one third and sixth.
            foreach (var pool in new[] { bald, bald, masked, bald, bald, masked })
            {
                Child(enemies, "Enemy").AddComponent<EnemyDefinition>().pool = pool;
            }
            // The scene hands the director's end of its start to the elevator.
            var init = GameObject.Find("GameDirector/States").GetComponentInChildren<InitState>();
            init.onInitialized = new UnityEvent();
            init.onInitialized.AddListener(director.OnDirectorFinishedInitialization);
        }

        /// <summary>The pool of the enemy, as many as the fight brings: the dead stay down.</summary>
        static EZObjectPool Pool(string enemy, int size)
        {
            var pool = GameObject.Find("EnemyPools/" + enemy).GetComponent<EZObjectPool>();
            pool.PoolSize = size;
            return pool;
        }

        /// <summary>
        /// An enemy lift below the screen at a side of the elevator, facing it, with the jump off
        /// it onto the elevator.
        /// </summary>
        static EnemyElevator Lift(GameObject director, string name, float x)
        {
            var lift = Child(director, name);
            lift.transform.localPosition = new Vector3(x, -50f);
            var jump = Child(lift, "JumpToPoint").AddComponent<JumpToPoint>();
            jump.jumpAnimationName = "Falling";
            jump.landAnimationName = "Land";
            jump.jumpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 2f), new Keyframe(1f, 0f));
            jump.destinationPoint = Child(director, name + "Landing").transform;
            jump.destinationPoint.position = new Vector3(67.9f + x * 0.6f, 22f);
            var elevator = lift.AddComponent<EnemyElevator>();
            elevator.facingDir = x < 0f ? 1 : -1;
            return elevator;
        }
    }
}
