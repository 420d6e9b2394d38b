/*
 * Checks the title, dump site and city gate scenes by time. Each test advances the engine loop by
 * fixed seconds and then checks the active scene, the player's position, animation clip names or
 * the text of the save file. The waits therefore follow the timing the scenes keep themselves, and
 * changing a scene's delays moves these checkpoints.
 */
using System.IO;
using System.Linq;
using Game.Scenario.UberCity.Gates;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Game.Combat.Fight;
using static Tests.Game.GameStart;
using Raven = Game.Scenario.Common.Raven.Scripts.Behaviour;
using Grass = Game.Scenario.Common.Grass.Scripts.Behaviour;

namespace Tests.Game.Levels
{
    /// <summary>The title's path into the Clay Bar and the desert's end, the common scenery in the dump site, and the city gates' traffic.</summary>
    public class TitleAndSceneryTests
    {
        static string Scene => SceneManager.GetActiveScene().name;
        static Vector3 At => SelectorsManager.Player.transform.position;

        /// <summary>
        /// Reads the current clip of the component's first animator below it, inactive ones
        /// included. The ?. turns "no clip set" into null, which the laser check relies on.
        /// </summary>
        static string Clip(Component c) => c.GetComponentInChildren<SpriteAnimator>(true).currentAnimation?.name;

        /// <summary>The dump site from its start: a fight block reached by an earlier test is no checkpoint here.</summary>
        static void OpenDumpSite()
        {
            global::Game.Scenario.BakersFarm.DumpSite.Scripts.DumpSiteCombatFinished.ResetCheckpointStatus();
            Open("DumpSite");
            EngineLoop.Seconds(2f);
        }

        [Fact]
        public void TheTitleSavesTheClayBarCheckpointAndTheDesertsEndLoadsTheBarAtItsDoor()
        {
            // A fresh data path, so the file read below can only have been written by this title
            // run.
            NewDataPath();
            Run("ScrapRidersTitle");
            EngineLoop.Seconds(10.5f);
            Assert.Equal("ClayBarDesert", Scene);
            // ReadAllText takes the whole file, so the JSON keys are found by substring whatever
            // comes before them.
            var save = File.ReadAllText(Path.Combine(DataPath, "Saves/Story/profile_1/currentStatus.dat"));
            Assert.Contains("\"step\":190", save);
            Assert.Contains("\"active_scene\":\"ClayBarDesert\"", save);

            // Holding right for 2.2 s walks off the desert's end. The 2 s wait lets the bar scene
            // load before its scene and door position are checked within 0.01.
            Hold(KeyCode.RightArrow, 2.2f);
            EngineLoop.Seconds(2f);
            Assert.Equal("ClayBarIndoor", Scene);
            Assert.True(Vector3.Distance(new Vector3(-6f, 0f), At) < 0.01f);
        }

        [Fact]
        public void InTheDumpSiteRastsFeetSwayTheGrassAndScareTheRavenOffTheScreen()
        {
            OpenDumpSite();
            var grass = Object.FindObjectOfType<Grass>();
            var raven = Object.FindObjectOfType<Raven>();
            Assert.False(grass.GetComponentInChildren<SpriteAnimator>().IsPlaying);
            Assert.NotEqual("Flying", Clip(raven));

            // After 0.5 s of walking the grass already sways while the raven has not yet reacted.
            // Another 0.6 s brings the player close enough to make it fly.
            Hold(KeyCode.D, 0.5f);
            Assert.True(grass.GetComponentInChildren<SpriteAnimator>().IsPlaying);
            Assert.NotEqual("Flying", Clip(raven));
            Hold(KeyCode.D, 0.6f);
            Assert.Equal("Flying", Clip(raven));
            Assert.False(raven.transform.Find("Shadow").gameObject.activeSelf);
            EngineLoop.Seconds(2f);
            // Two seconds after taking off, the raven's object has been deactivated.
            Assert.False(raven.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void FeetInTheAirPassOverTheGrassWithoutSwayingIt()
        {
            OpenDumpSite();
            // A 0.25 s walk, a jump, then 0.5 s more. An x past -4 shows the player moved forward
            // while airborne, and the grass's animator never started.
            Hold(KeyCode.D, 0.25f);
            GameStart.Tap(KeyCode.Space);
            Hold(KeyCode.D, 0.5f);
            Assert.True(Player.transform.position.x > -4f);
            Assert.False(Object.FindObjectOfType<Grass>().GetComponentInChildren<SpriteAnimator>().IsPlaying);
        }

        [Fact]
        public void TheGatesLetOneCarAtATimeThroughOnceTheGuardWavesIt()
        {
            Open("UberCityGates");
            // Sorting by name gives cars[0] and cars[1] a stable order. Inactive cars are included
            // because none is active at first.
            var cars = Object.FindObjectsOfType<UbercityGatesCar>(true).OrderBy(c => c.name).ToArray();
            var laser = GameObject.Find("CityGates/Laser").transform;
            var bot = Object.FindObjectOfType<CarsSpawner>().policeBotAnimator;
            // Cumulative timeline of the gates: no car by 2.9 s. By 6.9 s car 0 idles at x -15
            // with no laser clip. By 9 s the laser opens but the car has not moved. By 10.5 s the
            // car runs and the bot idles. By 13.5 s the car is gone, the laser idles and car 1 is
            // still off. By 16.5 s car 1 runs.
            EngineLoop.Seconds(2.9f);
            Assert.DoesNotContain(cars, c => c.gameObject.activeSelf);

            EngineLoop.Seconds(4f);
            Assert.True(cars[0].gameObject.activeSelf);
            Assert.Equal("Car1Idle", Clip(cars[0]));
            Assert.Equal(-15f, cars[0].transform.position.x, 0);
            Assert.Null(Clip(laser));
            EngineLoop.Seconds(2.1f);
            Assert.Equal("LaserDoorOpen", Clip(laser));
            Assert.Equal(-15f, cars[0].transform.position.x, 0);

            EngineLoop.Seconds(1.5f);
            Assert.Equal("Car1Run", Clip(cars[0]));
            Assert.Equal("Idle1", Clip(bot));
            EngineLoop.Seconds(3f);
            Assert.False(cars[0].gameObject.activeSelf);
            Assert.Equal("LaserDoorIdle", Clip(laser));
            Assert.False(cars[1].gameObject.activeSelf);
            EngineLoop.Seconds(3f);
            Assert.Equal("Car2Run", Clip(cars[1]));
            NoErrors();
        }
    }
}
