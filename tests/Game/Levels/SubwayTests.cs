/*
 * Plays the subway levels as a player would, by moving the player, holding keys and advancing the
 * engine loop, then checking scene objects, dialog text and state names. Kill does two jobs: it
 * hits every living enemy of the player and returns how many of those hits succeeded. Inside an
 * Until poll, a result of zero therefore means no enemy was left to hit, and every poll that finds
 * enemies also kills them. Scene start, polling, boss lookup and the error check come from the
 * statics of BossFight.
 */
using System.Linq;
using Game.Combat;
using Game.Combat.Common;
using Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts;
using NonPlayableCharacters;
using UnityEngine;
using Xunit;
using static Tests.Game.Bosses.BossFight;

namespace Tests.Game.Levels
{
    /// <summary>The subway's levels: the subway combat's corridor on the train, and the train's roof.</summary>
    public class SubwayTests
    {
        /// <summary>
        /// Finds the corridor's state machine by object name on every read, so it fails with a null
        /// reference once that object is gone, for example after the boss scene loads.
        /// </summary>
        static string Flow => GameObject.Find("CombatCorridorFlow").GetComponent<global::ElreZo.StateMachine.StateMachineMB>().currentStateName;
        static Transform Player => SelectorsManager.Player.transform;

        /// <summary>Hits each enemy alive with the game's huge damage; answers how many of the hits landed.</summary>
        static int Kill() => Object.FindObjectsOfType<NpcFSM>().Where(enemy => !enemy.IsDead() && enemy.CombatFsm.Selector.IsEnemyOfThePlayer).ToArray()
            .Count(enemy => enemy.CombatFsm.Selector.HitReceiver.Hit(HitDescriptor.HugeDamage(AttackRegistry.GenerateAttackId("Test"), 1, Player)).success);

        /// <summary>
        /// Places the player on the ground line at x and then holds D for 0.3 s, so the player also
        /// walks a short way right from there rather than only appearing.
        /// </summary>
        static void Step(float x)
        {
            Player.position = new Vector3(x, 0f);
            Tests.Game.Combat.Fight.Hold(KeyCode.D, 0.3f);
        }

        /// <summary>
        /// Inactive boxes are searched too, so a line still counts after its box has been hidden.
        /// The match is exact on the whole text.
        /// </summary>
        static bool Said(string text) => Object.FindObjectsOfType<global::Game.Combat.DialogBox.Scripts.InGameDialogBox>(true).Any(box => box.text.text == text);

        [Fact]
        public void TheTrainsCorridorRunsFromTheWagonDoorThroughTheDarkDiscoToTheBossRoom()
        {
            // Reset first, so a checkpoint reached in an earlier test does not start the corridor
            // part way through.
            SubwayCombatFinished.ResetCheckpointStatus();
            Begin("SubwayCombat");
            EngineLoop.Seconds(2f);
            var shaker = EZCameraShake.CameraShaker.Instance.transform;
            var rest = shaker.localPosition;
            // The intro shake must move the camera's y away from rest while x stays exactly at
            // rest, within 2.5 s.
            Assert.True(Until(() => shaker.localPosition.y != rest.y && shaker.localPosition.x == rest.x, 2.5f));
            Step(-12.5f);
            Assert.Equal("Combating", Flow);
            var door = GameObject.Find("SlidingDoor").transform;
            NpcFSM[] walking = null;
            // The spawning enemies are captured inside the predicate, so the next assertion checks
            // the same two that met it.
            Assert.True(Until(() => (walking = Object.FindObjectsOfType<NpcFSM>().Where(enemy => enemy.CombatFsm.currentStateName == "Spawning").ToArray()).Length == 2, 2f));
            Assert.All(walking, enemy => Assert.True(enemy.CombatFsm.Selector.Position.y > 3f));
            // Each poll also hits any enemy it finds, so this waits both for the door to reach x
            // -8 and for the wave to be cleared.
            Assert.True(Until(() => door.localPosition.x == -8f && Kill() == 0, 3f));
            // Exact float equality on x 3 means the player's position has to be set to that value,
            // not merely approached by walking.
            Assert.True(Until(() => Kill() == 0 && Player.position.x == 3f, 6f));

            var disco = GameObject.Find("CombatCorridorFlow").transform.Find("Blocks/Disco");
            Step(5.5f);
            Assert.True(disco.Find("Elements/Lights").gameObject.activeSelf);
            Assert.True(Said("A disco on a train? Only the Pin-Ups."));
            EngineLoop.Seconds(1f);
            // One second after the disco starts, exactly two enemies are hittable, and this call
            // also kills them.
            Assert.Equal(2, Kill());
            var darkness = disco.Find("Elements/Darkness");
            var mask = darkness.Find("Mask");
            Assert.True(Until(() => mask.gameObject.activeSelf && Said("Who turned off the lights?"), 8f));
            Assert.Equal(Color.white, darkness.Find("Black").GetComponent<SpriteRenderer>().color);
            // Keeps polling, and hitting, until a single poll lands exactly two hits, which is the
            // wave that comes in the dark.
            Assert.True(Until(() => Kill() == 2, 3f));
            Assert.True(Until(() => !darkness.gameObject.activeSelf && Said("Light again. Now I can see you."), 10f));

            Assert.True(Until(() => Said("Their boss must be behind that door."), 6f));
            EngineLoop.Seconds(0.5f);
            Step(17f);
            Assert.True(Until(() => Scene == "SubwayCombatBoss", 5f));
            // Three frames give the boss scene time to place the player before the position is
            // checked.
            EngineLoop.Frames(3);
            Assert.Equal(new Vector3(-6f, 0f), Player.position);
            NoErrors();
        }

        [Fact]
        public void OnTheRoofTheTrainLeavesTheTunnelAndTheBossDefeatedLoadsTheOffice()
        {
            Begin("SubwayCombatBosRoof");
            var boss = Boss("IP_Boss");
            var cycle = Object.FindObjectOfType<TunnelCycle>();
            Assert.False(cycle.enabled);
            Assert.True(Until(() => Said("Second round. No tunnels to hide in up here."), 10f));
            Assert.True(Until(() => boss.currentStateName == "Combat" && cycle.enabled, 10f));
            Assert.Equal(-112.41f, cycle.transform.localPosition.x, 1);
            Assert.Equal(new Vector3(-21f, 22f), Player.position);
            var sprite = cycle.spriteTr;
            Assert.True(Until(() => Mathf.Approximately(sprite.localPosition.x, -58.81f), 9f));

            Assert.True(Hit(boss, 20).success);
            Assert.True(Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "BlackWarriorsOffice", 8f));
            Assert.Equal(139, StoryStepManager.GetStoryStep("ironPinUps").step);
        }
    }
}
