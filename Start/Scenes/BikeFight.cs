using Game.BikeFight.Enemies.Scripts;
using Start.Prefabs;
using UnityEngine;
using static Start.Scenes.Logo;
using DirectorStates = EffectGameDirectorChangeState.DirectorStates;

namespace Start.Scenes
{
    /// <summary>
    /// A bike fight on the road: the gameplay root, the player, the projectile pool and two enemy
    /// vehicles, one that charges (melee) and one that shoots (range). One second in, a cause and
    /// effect puts the director in BikeFightState and lets the bikers ride in; when both lie in
    /// DeathState, another puts the director back in exploration.
    /// </summary>
    public static class BikeFight
    {
        public static void Register()
        {
            EngineLoop.AddScene("BikeFight", () =>
            {
                Gameplay.Root();
                // The camera group keeps its depth (CameraGroup.Position): at -10 the fight at z 0 is in
                // view, which the projectiles and the bikers' wander read.
                GameObject.Find("CameraGroup").transform.position = new Vector3(0f, 0f, -10f);
                Rast.Build(new Vector3(-4f, 0f, 0f));
                Vehicles.Pool();
                var melee = Vehicles.Biker("BikerMelee", new Vector3(5f, 2f, 0f), true, false);
                var range = Vehicles.Biker("BikerRange", new Vector3(5f, -2f, 0f), false, true);
                var triggers = GameObject.Find("Triggers");

                var begin = Child(triggers, "StartBikeFight");
                var wait = begin.AddComponent<SensorWaitingTime>();
                wait.timeToWait = 1f;
                var ride = begin.AddComponent<EffectGameDirectorChangeState>();
                ride.targetState = DirectorStates.BikeFightState;
                var arrive = begin.AddComponent<EffectSetGameObjectActive>();
                arrive.gameobjects = new[] { melee.gameObject, range.gameObject };
                arrive.setActive = true;
                Cause(begin, "StartBikeFight", new Sensor[] { wait }, ride, arrive);

                var end = Child(triggers, "EndBikeFight");
                var sensors = new Sensor[2];
                foreach (var (biker, i) in new[] { (melee, 0), (range, 1) })
                {
                    var dead = end.AddComponent<SensorStateMachineInState>();
                    dead.fsm = biker;
                    dead.state = nameof(DeathState);
                    sensors[i] = dead;
                }
                Cause(end, "EndBikeFight", sensors, end.AddComponent<EffectGameDirectorChangeState>());

                melee.gameObject.SetActive(false);
                range.gameObject.SetActive(false);
            });
        }

        /// <summary>A cause and effect that fires its effects once, when all its sensors detect.</summary>
        static void Cause(GameObject go, string id, Sensor[] sensors, params Effect[] effects)
        {
            var cause = go.AddComponent<CauseAndEffect>();
            cause.id = id;
            cause.mySensors = sensors;
            cause.effects = effects;
            cause.autoDisableAfterEffect = true;
        }
    }
}
