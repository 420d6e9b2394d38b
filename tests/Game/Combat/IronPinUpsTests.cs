/*
 * Tests each Iron Pin-Up both on its own AI and in one scripted move. Each enemy is spawned by
 * Place from a factory in PinUps. For the scripted cases, the test waits two frames, forces a
 * combat state by name, then checks the enemy's life, its next state and whether the player was
 * hurt.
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
    /// <summary>The Iron Pin-Ups against the player.</summary>
    public class IronPinUpsTests
    {
        /// <summary>
        /// Factories keyed by the names that the InlineData attributes pass in. Every entry creates
        /// its enemy at the origin.
        /// </summary>
        static readonly Dictionary<string, Func<GameObject>> PinUps = new Dictionary<string, Func<GameObject>>
        {
            ["BatGirl"] = () => IronPinUps.BatGirl(Vector3.zero),
            // The boxer as the corridor has her: a pool's copy of her prefab.
            ["Boxer"] = () => UnityEngine.Object.Instantiate(Start.Prefabs.Enemy.Prefab(IronPinUps.Boxer(Vector3.zero))),
            ["Karateka"] = () => IronPinUps.Karateka(Vector3.zero),
            ["Ninjaka"] = () => IronPinUps.Ninjaka(Vector3.zero),
        };

        [Theory]
        [InlineData("BatGirl")] [InlineData("Boxer")] [InlineData("Karateka")] [InlineData("Ninjaka")]
        public void SeeksApproachesAndHurtsThePlayer(string pinUp)
        {
            // Here the enemy acts on its own, so HurtsThePlayer is given 45 instead of the 1 to 2
            // used when a state is forced.
            Place(PinUps[pinUp], 6f);
            Assert.True(HurtsThePlayer(45f));
            NoErrors();
        }

        [Fact]
        public void TheBoxerCoversAPunchAndAnswersWithAnUppercut()
        {
            var boxer = Place(PinUps["Boxer"], 1.5f);
            EngineLoop.Frames(2);
            // Forces the covering state after two frames instead of waiting for the AI to choose
            // it.
            boxer.CombatFsm.SetCurrentState("Cover");
            var life = boxer.GameCharacter.GetCurrentLife();
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.4f);
            // Unchanged life shows the cover absorbed the punch.
            Assert.Equal(life, boxer.GameCharacter.GetCurrentLife());
            Assert.Equal("UpperCut", boxer.CombatFsm.currentStateName);
            // The answering uppercut then has to reach the player.
            Assert.True(HurtsThePlayer(1f));
            NoErrors();
        }

        [Fact]
        public void TheKaratekaCountersAWeakHit()
        {
            var karateka = Place(PinUps["Karateka"], 1.5f);
            EngineLoop.Frames(2);
            karateka.CombatFsm.SetCurrentState("WaitAndCounter");
            var life = karateka.GameCharacter.GetCurrentLife();
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.4f);
            // The weak punch does no damage to the karateka, and her counter must take the player
            // below 100.
            Assert.Equal(life, karateka.GameCharacter.GetCurrentLife());
            Assert.Equal("CounterAttack", karateka.CombatFsm.currentStateName);
            Assert.True(Player.Character.GetCurrentLife() < 100);
            NoErrors();
        }

        [Fact]
        public void TheNinjakaThrowsKnivesFromHerJump()
        {
            var ninjaka = Place(PinUps["Ninjaka"], 5f);
            EngineLoop.Frames(2);
            ninjaka.CombatFsm.SetCurrentState("JumpShotAttack");
            Assert.True(HurtsThePlayer(1.5f));
            // Exactly three knives must exist after one jump shot.
            Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<global::Game.NonPlayableCharacters.IP_Ninjaka.Projectile.NinjakaProjectile>().Length);
            NoErrors();
        }
    }
}
