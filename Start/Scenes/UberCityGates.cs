using Game.Scenario.UberCity.Gates;
using Game.Scripts.Components.SpriteAnimations;
using Start.Prefabs;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The gates of Uber City, a destination of the bike map: the gameplay root, the player, Rast's
    /// bike with the map, and up the road the gates' traffic (CarsSpawner): one car at a time
    /// comes from the left (x -30) to 15 before the laser barrier at x 0, waits, the laser opens,
    /// the police bot waves it on with its tonfa, the car drives on to the end at x 30 and the
    /// laser closes behind it.
    /// </summary>
    public static class UberCityGates
    {
        public static void Register()
        {
            EngineLoop.AddScene("UberCityGates", () =>
            {
                Gameplay.Root("BikeMap");
                Rast.Build(Vector3.zero);
                Bikes.Stop(new Vector3(6f, 0f, 0f));
                Traffic(new Vector3(0f, 4f));
            });
        }

        /// <summary>
        /// The gates' traffic, built inactive and then switched on, as a scene loads it: its spawn
        /// positions, end limit, three cars (one of each type), laser barrier and police bot.
        /// </summary>
        public static CarsSpawner Traffic(Vector3 at)
        {
            var gates = new GameObject("CityGates");
            gates.SetActive(false);
            gates.transform.position = at;
            var spawns = Child(gates, "SpawnPositions");
            Child(spawns, "Lane1").transform.localPosition = new Vector3(-30f, 0f);
            Child(spawns, "Lane2").transform.localPosition = new Vector3(-30f, 1f);
            Child(gates, "EndLimit").transform.localPosition = new Vector3(30f, 0f);
            var laser = Child(gates, "Laser");
            Scenery.Animator(laser, Clips.Once("LaserDoorOpen"), Clips.Once("LaserDoorClose"), Clips.Loop("LaserDoorIdle"));
            var cars = Child(gates, "Cars");
            foreach (UbercityGatesCar.Type type in System.Enum.GetValues(typeof(UbercityGatesCar.Type)))
            {
                var car = Child(cars, "Car" + (int)type);
                Scenery.Animator(Child(car, "Sprite"), Clips.Loop("Car" + (int)type + "Run"), Clips.Loop("Car" + (int)type + "Idle"));
                var component = car.AddComponent<UbercityGatesCar>();
                component.carType = type;
                component.laserTr = laser.transform;
            }
            var bot = Scenery.Animator(Child(gates, "PoliceBot"), Clips.Loop("Idle1"), Clips.Once("IdleTonfa", 6, (1, "IdleTonfaStarts", true)));
            bot.transform.localPosition = new Vector3(1f, -1f);
            bot.playAnimationOnStart = "Idle1";
            var spawner = gates.AddComponent<CarsSpawner>();
            spawner.policeBotAnimator = bot;
            spawner.policeBotScannerSoundEvent = new AK.Wwise.Event("SFX_UberCityGates_PoliceBot_Scanner");
            gates.SetActive(true);
            return spawner;
        }
    }
}
