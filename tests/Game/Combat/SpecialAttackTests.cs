/*
 * Tests the charged punch and the special attacks, both on the ground and in the air. They depend
 * on specialAttackLevel: U only starts a special when FullCharge has been called first. Sub-states
 * are read from named child machines of the player's MeleeFSM to check the order of each phase.
 */
using System.Collections.Generic;
using Outriders.Events;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The charged attack, the special attacks on the ground and in the air, and the special attack bar.</summary>
    public class SpecialAttackTests
    {
        [Fact]
        public void HoldingAttackChargesAPunchThatThrowsTheEnemy()
        {
            NonPlayableCharacters.NpcFSM enemy = null;
            Begin(() => enemy = Enemy(new Vector3(1.5f, 0f)));
            Passive(enemy);
            Input.Press(KeyCode.J);
            // After 0.5 s of holding J the player is charging; the key is held another 0.5 s
            // before release.
            EngineLoop.Seconds(0.5f);
            Assert.Equal("ChargingAttack", Melee);
            EngineLoop.Seconds(0.5f);
            Input.Release(KeyCode.J);
            EngineLoop.Seconds(0.3f);
            Assert.Equal("HurtInTheAir", enemy.CombatFsm.currentStateName);
            // The charged punch costs 5 (12 → 7) and throws the enemy.
            Assert.Equal(7, enemy.GameCharacter.GetCurrentLife());
            NoErrors();
        }

        [Fact]
        public void TheSpecialAttacksNeedAFullBarAndEmptyIt()
        {
            NonPlayableCharacters.NpcFSM enemy = null;
            Begin(() => enemy = Enemy(new Vector3(2f, 0f)));
            Passive(enemy);
            var levels = new List<float>();
            // Records the level carried by every charge change, so the last entry is the current
            // bar.
            EventQueue.instance.AddListener("Special_Attack_Charge_Changed", e => levels.Add(((global::Game.Combat.Player.Scripts.Systems.SpecialAttackLevel.SpecialAttackChangedEvent)e.data).level));
            GameStart.Tap(KeyCode.U);
            // With an empty bar, U does nothing.
            Assert.Equal("Idle", Melee);

            Machine.specialAttackLevel.FullCharge();
            GameStart.Tap(KeyCode.U);
            Assert.Equal("SpecialAttack", Melee);
            // Starting the special empties the bar to 0.
            Assert.Equal(0f, levels[levels.Count - 1]);
            EngineLoop.Seconds(2f);
            Assert.Equal("Idle", Melee);
            Assert.True(enemy.GameCharacter.GetCurrentLife() < 12);

            Machine.specialAttackLevel.FullCharge();
            GameStart.Tap(KeyCode.Space);
            GameStart.Tap(KeyCode.U);
            Assert.Equal("SpecialAttackAir", Melee);
            var parts = new List<string>();
            // Samples the air special's sub-state every frame for at most 240 frames, stopping
            // once it ends, and keeps only changes.
            for (int i = 0; i < 240 && Melee == "SpecialAttackAir"; i++)
            {
                var part = Player.MeleeFSM.GetState<global::ElreZo.StateMachine.StateMachineMB>("SpecialAttackAir").currentStateName;
                if (parts.Count == 0 || parts[parts.Count - 1] != part) parts.Add(part);
                EngineLoop.Frame();
            }
            // The air special must pass through exactly these phases in this order.
            Assert.Equal(new[] { "GoingUp", "HoldInAir", "Shooting", "GoingDown", "Smash" }, parts);
            NoErrors();
        }

        [Fact]
        public void UInAJumpKickStartsTheAirSpecialOnlyWithAFullBar()
        {
            Begin();
            // The same inputs are run first with an empty bar and then with a full one; the 1 s
            // wait lets each jump land.
            foreach (var full in new[] { false, true })
            {
                if (full) Machine.specialAttackLevel.FullCharge();
                GameStart.Tap(KeyCode.Space);
                GameStart.Tap(KeyCode.J);
                Assert.Equal("JumpKick", Player.MeleeFSM.GetState<global::ElreZo.StateMachine.StateMachineMB>("AirCombo").currentStateName);
                GameStart.Tap(KeyCode.U);
                // U during a jump kick starts the air special only when the bar is full.
                Assert.Equal(full ? "SpecialAttackAir" : "AirCombo", Melee);
                EngineLoop.Seconds(1f);
            }
            NoErrors();
        }

        [Fact]
        public void UInTheChargedPunchStartsTheSpecialOnlyWithAFullBar()
        {
            Begin();
            foreach (var full in new[] { false, true })
            {
                if (full) Machine.specialAttackLevel.FullCharge();
                // Holding J for 0.8 s gets the charge as far as its ThrowingPunch phase.
                Hold(KeyCode.J, 0.8f);
                Assert.Equal("ThrowingPunch", Player.MeleeFSM.GetState<global::ElreZo.StateMachine.StateMachineMB>("ChargingAttack").currentStateName);
                GameStart.Tap(KeyCode.U);
                // U there switches to the ground special only with a full bar.
                Assert.Equal(full ? "SpecialAttack" : "ChargingAttack", Melee);
                EngineLoop.Seconds(2f);
            }
            NoErrors();
        }
    }
}
