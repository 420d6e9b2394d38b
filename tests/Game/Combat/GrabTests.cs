/*
 * Drives the grab in both directions: the player grabbing a passive enemy, and the Grabber's arm
 * catching the player. In the first test, H grabs, J knees and a second H throws. In the others,
 * the player is either freed by mashing H or hurt while held. Each test advances the engine by
 * fixed times or polls in steps, then checks combat state names and exact life values.
 */
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>Grabbing an enemy, hitting it while held and throwing it.</summary>
    public class GrabTests
    {
        [Fact]
        public void GrabKneeAndThrowTheEnemy()
        {
            // Declared outside and assigned inside the Begin callback, so the lambda can hand the
            // spawned enemy back to the test.
            NonPlayableCharacters.NpcFSM enemy = null;
            Begin(() => enemy = Enemy(new Vector3(1.5f, 0f)));
            Passive(enemy);
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.3f);
            Assert.Equal("Grabbing", Melee);
            Assert.Equal("Grabbed", enemy.CombatFsm.currentStateName);
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.3f);
            // The knee leaves the enemy at 10 and the throw at 8, so each costs 2.
            Assert.Equal(10, enemy.GameCharacter.GetCurrentLife());
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.3f);
            Assert.Equal("Thrown", enemy.CombatFsm.currentStateName);
            Assert.Equal(8, enemy.GameCharacter.GetCurrentLife());
            EngineLoop.Seconds(0.5f);
            Assert.Equal("Idle", Melee);
            NoErrors();
        }

        [Fact]
        public void GrabbedByTheAirsGrabbersArmThePlayerMashesTheGrabKeyFree()
        {
            var grabber = EnemyTests.Place(() => Start.Prefabs.AirsRobots.Grabber(Vector3.zero), 7f);
            EngineLoop.Frames(2);
            grabber.CombatFsm.SetCurrentState("ThrowArm");
            // Polls in 0.1 s steps for at most 30 steps and stops as soon as the arm has caught
            // the player; if it never does, the next assert fails.
            for (int i = 0; i < 30 && Machine.currentStateName != "Grabbed"; i++) EngineLoop.Seconds(0.1f);
            Assert.Equal("Grabbed", Machine.currentStateName);
            for (int i = 0; i < 9; i++) GameStart.Tap(KeyCode.H);
            // Nine taps keep the player held and the tenth releases, so the asserts pin the escape
            // at exactly ten presses.
            Assert.Equal("Grabbed", Machine.currentStateName);
            GameStart.Tap(KeyCode.H);
            Assert.Equal("Released", Machine.currentStateName);
            EngineLoop.Seconds(0.5f);
            Assert.Equal("Melee", Machine.currentStateName);
            Assert.Equal(100, Player.Character.GetCurrentLife());
            // Assert.False on a Unity Object relies on its bool conversion, which is false once
            // the object is destroyed or missing, so no Arm may remain after the release.
            Assert.False(Object.FindObjectOfType<global::Game.NonPlayableCharacters.AIRS_Grabber.Arm.Scripts.Arm>());
            NoErrors();
        }

        [Fact]
        public void HitWhileHeldByTheArmThePlayerIsHurtAndFightsOnFree()
        {
            var grabber = EnemyTests.Place(() => Start.Prefabs.AirsRobots.Grabber(Vector3.zero), 7f);
            EngineLoop.Frames(2);
            grabber.CombatFsm.SetCurrentState("ThrowArm");
            for (int i = 0; i < 30 && Machine.currentStateName != "Grabbed"; i++) EngineLoop.Seconds(0.1f);
            // A 3-damage hit from the grabber, delivered straight to the player's receiver instead
            // of being thrown by the enemy.
            var punch = new global::Game.Combat.HitDescriptor("Punch", 3, -1, false, false, grabber.transform, Vector2.zero);
            Player.GetComponentInChildren<global::Game.Combat.HitReceiver>().Hit(punch);
            Assert.Equal("Hurt", Machine.currentStateName);
            EngineLoop.Seconds(1f);
            Assert.Equal("Melee", Machine.currentStateName);
            for (int i = 0; i < 10; i++) GameStart.Tap(KeyCode.H);
            // The ten H taps after the release change nothing, so life stays at 100 − 3 = 97 from
            // the punch alone.
            Assert.Equal(97, Player.Character.GetCurrentLife());
            NoErrors();
        }
    }
}
