/*
 * Tests enemies in a combat scene that Fight.Begin builds; every test first builds a scene, then
 * drives it with key taps and steps of game time. Place and Spawn are the two ways an enemy
 * enters: Place stages the spawner and puts one built enemy at x, and Spawn builds a one-enemy
 * spawner with the player at x -6. HitThrownAndKilled runs a fixed order of punch, grab, throw and
 * kill, and records state starts and NPC_DEAD events to check each step. The static _spawner is
 * shared between the build callbacks and the tests that read it, so Begin must run before it is
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using NonPlayableCharacters;
using NonPlayableCharacters.BW_Bully;
using Start.Prefabs;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The enemies against the player, from the same builders as the scenes: entrances, seeking, slots, attacks, hits, throws and deaths.</summary>
    public class EnemyTests
    {
        /// <summary>
        /// Assigned only inside a scene-building callback, and static, so until a test's Begin
        /// reassigns it, it still holds the previous test's spawner.
        /// </summary>
        static MinionSpawner _spawner;

        /// <summary>The enemy built, placed at x on the player's plane and in the fight from the start.</summary>
        public static NpcFSM Place(Func<GameObject> build, float x = 4f)
        {
            // Captured from the build callback, so it is read only after Begin has built the
            // scene.
            NpcFSM enemy = null;
            Begin(() =>
            {
                Spawner.Stage();
                enemy = Start.Prefabs.Enemy.Place(build(), new Vector3(x, 0f));
            });
            return enemy;
        }

        /// <summary>Runs until the player loses life, for at most the given seconds.</summary>
        public static bool HurtsThePlayer(float seconds)
        {
            var life = Player.Character.GetCurrentLife();
            // Polls in 0.1 s steps, so at most seconds*10 steps (2 s gives 20), and stops at the
            // first change of life; it answers true only if that change was a loss.
            for (int i = 0; i < seconds * 10 && Player.Character.GetCurrentLife() == life; i++) EngineLoop.Seconds(0.1f);
            return Player.Character.GetCurrentLife() < life;
        }

        /// <summary>
        /// The enemy, waiting before the player, is hit by a punch and hurt, grabbed and thrown,
        /// then killed, raising NPC_DEAD and leaving the fight.
        /// </summary>
        public static void HitThrownAndKilled(NpcFSM enemy, bool passive = true)
        {
            // The passive brain keeps the enemy waiting and facing the player, so the punch, grab
            // and throw below meet a standing target.
            if (passive) Passive(enemy);
            var states = new List<string>();
            // These callbacks record states in the order they start, so states[0] is the first
            // state the punch caused.
            enemy.CombatFsm.AddCallbackForStateStarted("Hurt", () => states.Add("Hurt"));
            enemy.CombatFsm.AddCallbackForStateStarted("HurtInTheAir", () => states.Add("HurtInTheAir"));
            enemy.CombatFsm.AddCallbackForStateStarted("Thrown", () => states.Add("Thrown"));
            var dead = new List<NpcFSM>();
            Outriders.Events.EventQueue.instance.AddListener("NPC_DEAD", e => dead.Add(((global::Game.Events.NpcDeath)e.data).Npc));
            var life = enemy.GameCharacter.GetCurrentLife();
            // A tap is 3 frames down and 1 up; the 0.5 s after it lets the punch land.
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.5f);
            Assert.Equal("Hurt", states.FirstOrDefault());
            Assert.True(enemy.GameCharacter.GetCurrentLife() < life);
            EngineLoop.Seconds(1f);
            // Forcing Wait means the first H tap grabs a standing enemy and the second throws it.
            enemy.CombatFsm.SetCurrentState("Wait");
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.3f);
            Assert.Equal("Grabbed", enemy.CombatFsm.currentStateName);
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.3f);
            Assert.Equal("Thrown", states.Last());
            EngineLoop.Seconds(3f);
            // No frame runs before the assertion below, so NPC_DEAD must reach the listener during
            // this Hit call.
            enemy.CombatFsm.Selector.HitReceiver.Hit(global::Game.Combat.HitDescriptor.HugeDamage("Test", 1, Player.transform));
            Assert.Equal(new[] { enemy }, dead);
            EngineLoop.Seconds(2f);
            Assert.Equal("Dead", enemy.CombatFsm.currentStateName);
            EngineLoop.Seconds(4f);
            Assert.False(enemy.IsActive());
            NoErrors();
        }

        /// <summary>Spawns the spawner's first enemy with the entrance (a spawn point's, or in place).</summary>
        static NpcFSM Spawn(string entrance, GameObject prefab)
        {
            // With the player at x -6, the spawn points and the origin are away from the player.
            Begin(() => _spawner = Spawner.Build(1, false, prefab), -6f);
            var point = _spawner.MinionSpawnPoints.FirstOrDefault(p => p.spawnState == entrance);
            // When no spawn point uses the entrance, the enemy is spawned with that state at the
            // origin.
            return point ? _spawner.SpawnNextEnemy(_spawner.EnemyDefinitions[0], point)
                : _spawner.EnemyDefinitions[0].SpawnWithState(entrance, new Vector3(0f, 0f));
        }

        [Theory]
        [InlineData("ImmediateSpawn")]
        [InlineData("WalkingFromFront")]
        [InlineData("EntranceFromTop")]
        [InlineData("EntranceJumpFromBehind")]
        [InlineData("EntranceRunning")]
        public void EachEntranceBringsTheEnemyIntoTheFight(string entrance)
        {
            var enemy = Spawn(entrance, Bully.Prefab());
            // ImmediateSpawn starts straight in SeekingTarget; every other entrance starts in
            // Spawning.
            Assert.Equal(entrance == "ImmediateSpawn" ? "SeekingTarget" : "Spawning", enemy.CombatFsm.currentStateName);
            EngineLoop.Seconds(3f);
            Assert.NotEqual("Spawning", enemy.CombatFsm.currentStateName);
            // After any entrance the sprite must be back at ground height, with hits accepted.
            Assert.Equal(0f, enemy.CombatFsm.Selector.spriteTr.localPosition.y);
            Assert.True(enemy.CombatFsm.Selector.HitReceiver.IsEnabled);
            NoErrors();
        }

        [Fact]
        public void MinionsKilledByImmediateFinishMakeRoomOnceTheSpawnerPlaysAgain()
        {
            Begin(() => _spawner = Spawner.Build(1, true, Bully.Prefab()), -6f);
            EngineLoop.Seconds(2.5f);
            // After 2.5 s the spawner gives no further enemy; only ImmediateFinish, time, and Play
            // make room again.
            Assert.Null(_spawner.SpawnRandom());
            _spawner.ImmediateFinish();
            EngineLoop.Seconds(8f);
            _spawner.Play();
            Assert.NotNull(_spawner.SpawnRandom());
        }

        [Fact]
        public void BulliesTakeSlotsInThePlayersCircleAndAHitOneAttacksAgain()
        {
            var bullies = new NpcFSM[3];
            Begin(() =>
            {
                Spawner.Stage();
                // The bullies stand at x 1.5, 4.5 and 7.5, so the J punch reaches the first.
                for (int i = 0; i < 3; i++)
                    bullies[i] = Start.Prefabs.Enemy.Place(Bully.Build(Vector3.zero, BW_BullyFSM.Type.Bald, true), new Vector3(1.5f + 3f * i, 0f));
            });
            int hurt = 0, attacks = 0;
            bullies[0].CombatFsm.AddCallbackForStateStarted("Hurt", () => hurt++);
            bullies[0].CombatFsm.AddCallbackForStateStarted("StaticCombo", () => attacks++);
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.2f);
            Assert.Equal(1, hurt);
            Assert.Null(bullies[0].CombatFsm.attachedSlot);
            EngineLoop.Seconds(1f);
            var slots = bullies.Select(b => b.CombatFsm.attachedSlot).ToArray();
            // Three distinct slots, each a grandchild of the player's transform, show that every
            // bully holds its own slot in the player's circle.
            Assert.Equal(3, slots.Where(slot => slot && slot.transform.parent.parent == Player.transform).Distinct().Count());
            EngineLoop.Seconds(6f);
            Assert.True(attacks > 0);
            NoErrors();
        }

        [Fact]
        public void TheStageMovesAnAttackerToAFreeConnectedSlotAndTakesBackADeadOnes()
        {
            var bully = Place(() => Bully.Build(Vector3.zero, BW_BullyFSM.Type.Bald, true), 3f).CombatFsm;
            // Two frames let the stage attach the bully to a slot.
            EngineLoop.Frames(2);
            var slot = bully.attachedSlot;
            Assert.True(global::Game.Combat.KungFuCircle.StageManager.instance.RequestMoveToConnectedSlot(bully));
            Assert.Contains(bully.attachedSlot, slot.connectedSlots);
            // The move frees the slot the bully left.
            Assert.Null(slot.Occupant);
            var taken = bully.attachedSlot;
            // After the kill, the 2 s wait lets the stage release the dead bully's slot.
            bully.Selector.HitReceiver.Hit(global::Game.Combat.HitDescriptor.HugeDamage("Test", 1, Player.transform));
            EngineLoop.Seconds(2f);
            Assert.Null(bully.attachedSlot);
            Assert.Null(taken.Occupant);
            NoErrors();
        }
    }
}
