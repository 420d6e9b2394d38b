/*
 * Plays the Iron Pin-Ups boss fight in the loaded SubwayCombatBoss scene through the statically
 * imported BossFight helpers. Each test starts the scene and waits up to four seconds for the boss
 * to reach Combat. It then forces states on the boss's combat machine, or calls a hand-built
 * Brain, and polls with Until for the result.
 */
using Game.NonPlayableCharacters.IP_Boss;
using UnityEngine;
using Xunit;
using static Tests.Game.Bosses.BossFight;

namespace Tests.Game.Bosses
{
    /// <summary>The Iron Pin-Ups boss in SubwayCombatBoss: its machine and brain, its jumps and teleport, and its director.</summary>
    public class IronPinUpsBossTests
    {
        [Fact]
        public void TheBossJumpsTeleportsAttacksAndItsDefeatEndsOnTheRoof()
        {
            Begin("SubwayCombatBoss");
            var boss = Boss("IP_Boss");
            Assert.True(Until(() => boss.currentStateName == "Combat", 4f));
            var machine = Assert.IsType<IPBossCombatFsm>(boss.CombatFsm);
            var player = SelectorsManager.Player.transform;

            // The align jump lands on the player's plane; the teleport reappears next to the player in an attack.
            boss.RootTr.position = player.position + new Vector3(4f, 3f);
            // The boss starts 4 units right of and 3 units above the player, so the align jump
            // must end on the player's y, which is compared to one decimal place.
            machine.SetCurrentState(StatesDefinition.JUMP_ALIGN);
            Assert.True(Until(() => machine.currentStateName != StatesDefinition.JUMP_ALIGN, 3f));
            Assert.Equal(player.position.y, boss.RootTr.position.y, 1);
            machine.SetCurrentState(StatesDefinition.TELEPORT);
            Assert.True(Until(() => machine.currentStateName != StatesDefinition.TELEPORT, 3f));
            // When the teleport ends, the machine must already be in one of these three attack
            // states.
            Assert.Contains(machine.currentStateName, new[] { "SlideAttack", "AirAreaAttack", "RunAttack" });

            // Hit(boss, 20) must report success, and then the boss's dialog line must appear
            // within 8 seconds and the roof scene must load within 15.
            Assert.True(Hit(boss, 20).success);
            Assert.True(Until(() => System.Array.Exists(Object.FindObjectsOfType<global::Game.Combat.DialogBox.Scripts.InGameDialogBox>(), box => box.text.text == "Don't you ever give up?"), 8f));
            Assert.True(Until(() => Scene == "SubwayCombatBosRoof", 15f));
            NoErrors();
        }

        [Fact]
        public void AHitWhileHiddenInTheSmokeBringsTheBossBack()
        {
            Begin("SubwayCombatBoss");
            var boss = Boss("IP_Boss");
            Assert.True(Until(() => boss.currentStateName == "Combat", 4f));
            var selector = boss.CombatFsm.Selector;
            boss.CombatFsm.SetCurrentState(StatesDefinition.TELEPORT);
            // The sprite renderer turning off marks the hidden phase of the teleport. A hit must
            // still land then, and three seconds later the renderer must be on again.
            Assert.True(Until(() => !selector.SpriteRenderer.enabled, 3f));
            Assert.True(Hit(boss, 1).success);
            EngineLoop.Seconds(3f);
            Assert.True(selector.SpriteRenderer.enabled);
        }

        [Fact]
        public void AKatanaCutThatLandsGoesOnToTheSecondAttack()
        {
            Begin("SubwayCombatBoss");
            var boss = Boss("IP_Boss");
            Assert.True(Until(() => boss.currentStateName == "Combat", 4f));
            // This Brain wraps the boss's own machine, selector and target detector, so its
            // callbacks can be called directly. A landed katana cut must switch the machine to
            // SECOND_ATTACK, and a missed one must not.
            var brain = new Brain(boss.CombatFsm, boss.CombatFsm.Selector, boss.GetComponentInChildren<Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector>());
            brain.OnEnemySelected(SelectorsManager.Player.CombatFSM._selector);
            brain.OnAttackFinished(StatesDefinition.KATANA_ATTACK, true);
            Assert.Equal(StatesDefinition.SECOND_ATTACK, boss.CombatFsm.currentStateName);
            brain.OnAttackFinished(StatesDefinition.KATANA_ATTACK, false);
            Assert.NotEqual(StatesDefinition.SECOND_ATTACK, boss.CombatFsm.currentStateName);
        }
    }
}
