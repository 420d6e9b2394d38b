/*
 * Runs the Black Warriors boss fight in BW_Boss. Once the boss is in Combat, the test forces each
 * of three attacks on its combat machine from four units to the player's right. Each attack must
 * hurt the player and end within three seconds. The test then deals 30 damage and waits for the
 * director's AfterFight object and for the player object to be inactive.
 */
using Game.NonPlayableCharacters.BW_Boss;
using Game.NonPlayableCharacters.BW_Boss.Scripts;
using UnityEngine;
using Xunit;
using static Tests.Game.Bosses.BossFight;

namespace Tests.Game.Bosses
{
    /// <summary>The Black Warriors boss in BW_Boss: its machine and brain, its attacks, its fury and its director.</summary>
    public class BlackWarriorsBossTests
    {
        [Fact]
        public void TheBossAttacksAndItsDirectorEndsTheFightAfterItsDeath()
        {
            Begin("BW_Boss");
            var boss = Boss("BW_Boss");
            Assert.True(Until(() => boss.currentStateName == "Combat", 2f));
            var machine = Assert.IsType<BWBossCombatFsm>(boss.CombatFsm);
            var player = SelectorsManager.Player.CombatFSM._selector.Character;

            foreach (var attack in new[] { States.ATTACK_CHARGE, States.FIRE_SHOT, States.HORIZONTAL_SHOT })
            {
                // Each attack from 4 units to the player's right, once the player stands again.
                Assert.True(Until(() => SelectorsManager.Player.CombatFSM.currentStateName == "Melee", 5f));
                boss.RootTr.position = SelectorsManager.Player.transform.position + new Vector3(4f, 0f);
                var life = player.GetCurrentLife();
                machine.SetCurrentState(attack);
                // The attack name is passed as the assertion message, so a failure shows which
                // attack did not land or did not end.
                Assert.True(Until(() => player.GetCurrentLife() < life, 3f), attack);
                Assert.True(Until(() => machine.currentStateName != attack, 3f), attack);
            }

            Assert.True(Hit(boss, 30).success);
            Assert.True(Until(() => GameObject.Find("AfterFight") != null, 10f));
            Assert.False(SelectorsManager.Player.gameObject.activeSelf);
            NoErrors();
        }
    }
}
