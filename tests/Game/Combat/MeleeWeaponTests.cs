/*
 * Tests the pipe through pickup, swing, throw and breakage. PickAPipe builds each scene and stores
 * the enemy and the pipe in static fields, which the tests then read. The pipe is spawned at the
 * player's origin so a single H picks it up, and the enemy is placed at whatever x the test needs.
 */
using Game.Combat.MeleeWeapons;
using Start.Prefabs;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>Picking a melee weapon, hitting with it, throwing it, and its breaking.</summary>
    public class MeleeWeaponTests
    {
        /// <summary>
        /// Shared by all tests and overwritten by every PickAPipe call, so each test must call it
        /// before touching either field.
        /// </summary>
        static MeleeWeapon pipe;
        static NonPlayableCharacters.NpcFSM enemy;

        static void PickAPipe(float enemyX)
        {
            Begin(() =>
            {
                enemy = Enemy(new Vector3(enemyX, 0f));
                pipe = CombatElements.Pipe(new Vector3(0f, 0f));
            });
            // The enemy is made passive so it cannot interfere with the pickup.
            Passive(enemy);
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.4f);
            // The pipe must now sit under the player's hierarchy; == is Unity's object comparison.
            Assert.True(Machine.GetComponentInChildren<MeleeWeapon>() == pipe);
        }

        [Fact]
        public void AThrownPipeHitsTheEnemyAndLandsOnTheThrowersPlane()
        {
            // At x 4 the enemy is out of reach, so only the thrown pipe can hit it.
            PickAPipe(4f);
            GameStart.Tap(KeyCode.H);
            Assert.Equal("ThrowMeleeWeapon", Melee);
            EngineLoop.Seconds(1.5f);
            Assert.Equal(6, enemy.GameCharacter.GetCurrentLife());
            // Once thrown, the pipe is detached from the player.
            Assert.Null(pipe.transform.parent);
            // It lands on the player's y, compared to two decimals.
            Assert.Equal(Player.transform.position.y, pipe.transform.position.y, 2);
            NoErrors();
        }

        [Fact]
        public void AThrownPipeHitsOnThePlaneItWasThrownOnWhereverTheThrowerWalks()
        {
            PickAPipe(19f);
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.3f);
            // Walks up while the pipe is still in flight. y > 1.5 proves the player left the row,
            // yet the pipe still hits on the row it was thrown along.
            Hold(KeyCode.W, 0.6f);
            Assert.True(Player.transform.position.y > 1.5f);
            EngineLoop.Seconds(0.5f);
            Assert.Equal(6, enemy.GameCharacter.GetCurrentLife());
        }

        [Fact]
        public void APipeSwungInTheAirHitsTheEnemyOnTheWayDown()
        {
            PickAPipe(1.5f);
            GameStart.Tap(KeyCode.Space);
            EngineLoop.Seconds(0.2f);
            GameStart.Tap(KeyCode.K);
            Assert.Equal("WeaponAttack", Player.MeleeFSM.GetState<global::ElreZo.StateMachine.StateMachineMB>("AirCombo").currentStateName);
            EngineLoop.Seconds(0.6f);
            // The aerial swing leaves the enemy at 9.
            Assert.Equal(9, enemy.GameCharacter.GetCurrentLife());
            NoErrors();
        }

        [Fact]
        public void APipeHitsUntilItBreaks()
        {
            PickAPipe(1.8f);
            // Raises the enemy to 100 life and refills it, so three pipe hits cannot kill it.
            enemy.GameCharacter.maxLife = 100;
            enemy.GameCharacter.RestoreAllHealthPoints();
            for (int i = 0; i < 3; i++)
            {
                GameStart.Tap(KeyCode.J);
                Assert.Equal("AttackWithMeleeWeapon", Melee);
                EngineLoop.Seconds(1f);
                // Puts the enemy back in reach and able to be hit after each swing. This covers
                // its position, its state, its sprite offset and its hit receiver.
                enemy.transform.parent.position = new Vector3(1.8f, 0f);
                enemy.CombatFsm.SetCurrentState("Wait");
                enemy.CombatFsm.Selector.ResetSpritePosition();
                enemy.CombatFsm.Selector.HitReceiver.Enable();
            }
            // Three swings cost 9 in total (100 → 91), 3 each, and the third one breaks the pipe.
            Assert.Equal(91, enemy.GameCharacter.GetCurrentLife());
            Assert.False(Player.MeleeFSM.GetComponentInChildren<MeleeWeapon>());
            Assert.Equal("Broken", pipe.currentStateDebug);
            EngineLoop.Seconds(2f);
            // The broken pipe deactivates itself within 2 s.
            Assert.False(pipe.gameObject.activeSelf);
            NoErrors();
        }
    }
}
