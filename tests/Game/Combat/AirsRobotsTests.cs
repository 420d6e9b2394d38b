/*
 * Runs each AIRS robot, from the same builders the scenes use, against the player through the
 * shared fight helpers. Robots maps each theory's name to a builder, and Place builds that robot
 * inside a fresh staged fight at a chosen x. The player is then checked to be hurt within a bound
 * of time, and NoErrors ends each test. The tests force combat states directly so that a given
 * attack can be checked without waiting for the robot's own choice.
 */
using System;
using System.Collections.Generic;
using Start.Prefabs;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.EnemyTests;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The AIRS robots against the player.</summary>
    public class AirsRobotsTests
    {
        /// <summary>
        /// The builders stay deferred so that each test builds a new robot inside Place's setup.
        /// The keys must match the InlineData strings exactly.
        /// </summary>
        static readonly Dictionary<string, Func<GameObject>> Robots = new Dictionary<string, Func<GameObject>>
        {
            ["Grabber"] = () => AirsRobots.Grabber(Vector3.zero),
            ["Hacksaw"] = () => AirsRobots.Hacksaw(Vector3.zero),
            ["Wrestler"] = () => AirsRobots.Wrestler(Vector3.zero),
        };

        [Theory]
        [InlineData("Grabber")] [InlineData("Hacksaw")] [InlineData("Wrestler")]
        public void SeeksApproachesAndHurtsThePlayer(string robot)
        {
            Place(Robots[robot], 6f);
            Assert.True(HurtsThePlayer(45f));
            NoErrors();
        }

        [Theory]
        [InlineData("Hacksaw", "ChargeAttack", 5f)] [InlineData("Wrestler", "JumpAttack", 6f)]
        public void TheirAttackFromAfarReachesThePlayer(string robot, string attack, float x)
        {
            // Each attack's x is the distance it is tried from: 5 for the Hacksaw's charge, 6 for
            // the Wrestler's jump. The two frames let the robot start up before its state is
            // forced.
            var enemy = Place(Robots[robot], x);
            EngineLoop.Frames(2);
            enemy.CombatFsm.SetCurrentState(attack);
            Assert.True(HurtsThePlayer(6f));
            NoErrors();
        }

        [Fact]
        public void TheGrabbersArmMissingBlowsUpAgainstTheSceneryAndANewOneIsBuilt()
        {
            var grabber = Place(Robots["Grabber"], 8f);
            // Raised to (8, 4), off the player's plane, so that the thrown arm misses him.
            grabber.RootTr.position = new Vector3(8f, 4f);
            EngineLoop.Frames(2);
            grabber.CombatFsm.SetCurrentState("ThrowArm");
            // Polls for up to 60 × 0.1 s = 6 s for the arm to leave ThrowArm. The arm must then be
            // gone and the grabber rebuilding it.
            for (int i = 0; i < 60 && grabber.CombatFsm.currentStateName == "ThrowArm"; i++) EngineLoop.Seconds(0.1f);
            Assert.Equal("CreateArm", grabber.CombatFsm.currentStateName);
            Assert.False(UnityEngine.Object.FindObjectOfType<global::Game.NonPlayableCharacters.AIRS_Grabber.Arm.Scripts.Arm>());
            NoErrors();
        }

        [Fact]
        public void PunchedAgainAndAgainThePlayerStepsOutOfHisHurtAndStrikesBack()
        {
            var grabber = Place(Robots["Grabber"], 1.5f);
            var life = grabber.GameCharacter.GetCurrentLife();
            Assert.True(HurtsThePlayer(6f));
            // Up to 30 rounds of stepping right for 0.1 s, punching and waiting 0.2 s. That is at
            // most about 9 s, and the loop ends as soon as the grabber's life drops.
            for (int i = 0; i < 30 && grabber.GameCharacter.GetCurrentLife() == life; i++)
            {
                Hold(KeyCode.D, 0.1f);
                GameStart.Tap(KeyCode.J);
                EngineLoop.Seconds(0.2f);
            }
            Assert.True(grabber.GameCharacter.GetCurrentLife() < life);
            NoErrors();
        }
    }
}
