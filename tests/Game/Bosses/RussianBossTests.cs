/*
 * Fights the Russian boss in the RussianBossCombat scene and checks each of its attacks and its
 * death. Every test starts the fight through BossFight.Begin. It then either lets the machine run
 * or forces a top-level state, and advances frames with EngineLoop. RunUntil records the sequence
 * of distinct states the boss passes through. Player life, the boss's sub-machines and the UI bar
 * serve as evidence of each hit.
 */
using System.Collections.Generic;
using Game.Characters.RussianBoss.Combat;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Bosses
{
    /// <summary>The Russian boss in Start's RussianBossCombat against the player: each attack, then its death.</summary>
    public class RussianBossTests
    {
        /// <summary>
        /// The boss is looked up again on every use, so it always finds the RussianBossCombatFSM in
        /// the scene at that moment.
        /// </summary>
        static RussianBossCombatFSM Boss => Object.FindObjectOfType<RussianBossCombatFSM>();

        /// <summary>Runs until the boss's combat machine enters the state (or the time runs out); the states it went through.</summary>
        static List<string> RunUntil(string state, float seconds)
        {
            var states = new List<string>();
            // The budget is 60 frames per second of timeout, so 8 seconds allows at most 480
            // frames. If the boss is already in the state, the loop never runs and the list is
            // empty.
            for (int frame = 0; frame < seconds * 60 && Boss.currentStateName != state; frame++)
            {
                EngineLoop.Frame();
                // A state is recorded only when it differs from the last one recorded. The check
                // comes after the frame, so the target state ends the list.
                if (states.Count == 0 || states[^1] != Boss.currentStateName) states.Add(Boss.currentStateName);
            }
            return states;
        }

        static void Fight() => BossFight.Begin("RussianBossCombat");

        [Fact]
        public void TheChargeDashPunchHitsThePlayerAndTheBossLaughs()
        {
            Fight();
            var states = RunUntil("Laughing", 8f);
            // Left to run unforced, the boss must go through its opening charge and end up
            // laughing, in exactly this order.
            Assert.Equal(new[] { "WaitBeforeStartCombat", "GoToScreenSide", "WaitBeforeCharge", "Charge", "Laughing" }, states);
            // The charge's punch must cost the player exactly 5 life, leaving 95.
            Assert.Equal(95, Player.Character.GetCurrentLife());
            BossFight.NoErrors();
        }

        [Fact]
        public void TheBulletRainFallsOnThePlayerWhileTheMinionsFightAndTheirDefeatBringsTheBossDown()
        {
            Fight();
            Boss.SetCurrentState("BulletRain");
            EngineLoop.Seconds(6f);
            // Six seconds into BulletRain, its nested machine must be in FightAndBullet, with two
            // minions fighting and the player hit at least once.
            Assert.Equal("FightAndBullet", Boss.GetState<global::ElreZo.StateMachine.StateMachineMB>("BulletRain").currentStateName);
            var minions = GameObject.Find("RussianBossCombat/Enemies").GetComponentsInChildren<NonPlayableCharacters.NpcFSM>();
            Assert.Equal(2, minions.Length);
            Assert.True(Player.Character.GetCurrentLife() <= 95);
            foreach (var minion in minions)
                minion.CombatFsm.Selector.HitReceiver.Hit(new global::Game.Combat.HitDescriptor("kill", 100, 1, true, false, Player.transform, Vector2.one));
            Assert.Equal(new[] { "BulletRain", "HitGround" }, RunUntil("HitGround", 3f));
            BossFight.NoErrors();
        }
    
        [Fact]
        public void TheBossHitsTheGroundIsHurtWhileVulnerableAndItsDeathEndsTheFight()
        {
            Fight();
            Boss.SetCurrentState("HitGround");
            RunUntil("HitGround", 1f);
            var hitGround = Boss.GetState<global::ElreZo.StateMachine.StateMachineMB>("HitGround");
            // Waits up to 600 frames for the HitGround sub-machine to reach Vulnerable. By then
            // the ground hit must have cost the player 5 life and left Machine in HurtInTheAir.
            for (int frame = 0; frame < 600 && hitGround.currentStateName != "Vulnerable"; frame++) EngineLoop.Frame();
            Assert.Equal(95, Player.Character.GetCurrentLife());
            Assert.Equal("HurtInTheAir", Machine.currentStateName);
            var bar = GameObject.Find("RussianBossCombat/UI/Canvas/Elements/Bar").GetComponent<UnityEngine.UI.Image>();
            EngineLoop.Seconds(2f);
            // Places the player 1.5 units left of the boss's grandparent transform, then taps D
            // and J. The bar must read 38/40 = 0.95 to three decimals afterwards.
            Player.transform.position = Boss.transform.parent.parent.position - new Vector3(1.5f, 0f);
            GameStart.Tap(KeyCode.D);
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.5f);
            Assert.Equal(38f / 40f, bar.fillAmount, 3);
            var hurtBox = Boss.transform.parent.parent.GetComponentInChildren<global::Game.Combat.HitReceiver>();
            // Thirteen more hits of 5 damage each, 65 in all, each under its own name. They must
            // leave the boss in Death and return the game to ExplorationState.
            for (int hit = 0; hit < 13; hit++)
                hurtBox.Hit(new global::Game.Combat.HitDescriptor("hit" + hit, 5, 1, false, false, Player.transform, Vector2.zero));
            EngineLoop.Seconds(0.2f);
            Assert.Equal("Death", Boss.currentStateName);
            Assert.Equal("ExplorationState", Object.FindObjectOfType<PlayingStateMachine>().currentStateName);
            BossFight.NoErrors();
        }
    
        [Fact]
        public void TheHitWaveRunsAlongTheGroundAndHitsThePlayerInItsLine()
        {
            Fight();
            Boss.SetCurrentState("HitWave");
            var hitWave = Boss.GetState<global::ElreZo.StateMachine.StateMachineMB>("HitWave");
            for (int frame = 0; frame < 300 && hitWave.currentStateName != "FiringWave"; frame++) EngineLoop.Frame();
            // Once the wave is firing, the player is put at x = -4 on the boss's ground line. The
            // wave must take 10 life and lead to Laughing.
            Player.transform.position = new Vector3(-4f, Boss.transform.parent.parent.position.y);
            Assert.Equal(new[] { "HitWave", "Laughing" }, RunUntil("Laughing", 3f));
            Assert.Equal(90, Player.Character.GetCurrentLife());
            BossFight.NoErrors();
        }

        [Fact]
        public void TheHitWavesPunchClipDoesNotPunchThePlayerInFrontOfTheBoss()
        {
            Fight();
            Boss.SetCurrentState("HitWave");
            var hitWave = Boss.GetState<global::ElreZo.StateMachine.StateMachineMB>("HitWave");
            for (int frame = 0; frame < 300 && hitWave.currentStateName != "FiringWave"; frame++) EngineLoop.Frame();
            var boss = Boss.transform.parent.parent;
            // Facing is taken from the sign of the sprite's world x scale, so the player lands 2
            // units ahead of the boss whichever way it faces. The player's life must still end at
            // 90.
            int facing = boss.Find("Sprite").lossyScale.x < 0 ? -1 : 1;
            Player.transform.position = boss.position + new Vector3(2f * facing, 0f);
            RunUntil("Laughing", 3f);
            Assert.Equal(90, Player.Character.GetCurrentLife());
            BossFight.NoErrors();
        }

        [Fact]
        public void TheMeleeAttackFollowsThePlayerAndPunches()
        {
            Fight();
            Boss.SetCurrentState("MeleeAttack");
            // Forced into MeleeAttack, the boss must go straight on to Laughing within four
            // seconds, having taken 10 of the player's life.
            Assert.Equal(new[] { "MeleeAttack", "Laughing" }, RunUntil("Laughing", 4f));
            Assert.Equal(90, Player.Character.GetCurrentLife());
            BossFight.NoErrors();
        }
    }
}
