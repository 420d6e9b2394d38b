/*
 * Checks movement and ground combos using only simulated keys. The first test chains walking,
 * running, sliding, jumping and evading in one scene, waiting each time for the player to return
 * to Idle. The combo tests hit a passive enemy at x 1.5 and check the total life lost, the enemy's
 * state and the on-screen counter.
 */
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The player's moves and the ground combo against a bully, from the keys.</summary>
    public class MovesAndCombosTests
    {
        [Fact]
        public void WalkRunJumpAndEvadeFromTheKeys()
        {
            Begin();
            Assert.Equal("Idle", Melee);
            // Half a second of D must move the player past x 2.
            Hold(KeyCode.D, 0.5f);
            Assert.True(Player.transform.position.x > 2f);
            EngineLoop.Frames(2);
            Assert.Equal("Idle", Melee);

            // Tap then press within the same moment is a double tap, which starts a run instead of
            // a walk.
            GameStart.Tap(KeyCode.D);
            Input.Press(KeyCode.D);
            EngineLoop.Seconds(0.4f);
            Assert.Equal("Running", Melee);
            Input.Release(KeyCode.D);
            EngineLoop.Seconds(0.1f);
            // Releasing D while running leads into a slide instead of an immediate stop.
            Assert.Equal("SlideAfterRun", Melee);
            EngineLoop.Seconds(0.6f);

            GameStart.Tap(KeyCode.Space);
            Assert.Equal("AirCombo", Melee);
            // The jump raises the Sprite child's local y, not the root transform.
            Assert.True(Machine.transform.Find("Sprite").localPosition.y > 0f);
            EngineLoop.Seconds(1.5f);
            Assert.Equal("Idle", Melee);

            GameStart.Tap(KeyCode.W);
            // A double tap of W is an evade, and the Evading machine's sub-state records its
            // direction.
            GameStart.Tap(KeyCode.W);
            Assert.Equal("Evading", Melee);
            Assert.Equal("Up", Player.MeleeFSM.GetState<global::ElreZo.StateMachine.StateMachineMB>("Evading").currentStateName);
            NoErrors();
        }

        [Fact]
        public void AGroundComboHitsTheEnemyHurtBoxAndTheCounterCounts()
        {
            NonPlayableCharacters.NpcFSM enemy = null;
            Begin(() => enemy = Enemy(new Vector3(1.5f, 0f)));
            Passive(enemy);
            var life = enemy.GameCharacter.GetCurrentLife();
            // Three J taps, 0.2 s apart, so each one chains into the next hit of the combo.
            foreach (var _ in new[] { 1, 2, 3 })
            {
                GameStart.Tap(KeyCode.J);
                EngineLoop.Seconds(0.2f);
            }
            EngineLoop.Seconds(0.6f);
            // The three hits cost 8 together, and the last one sends the enemy into HurtInTheAir.
            Assert.Equal(life - 8, enemy.GameCharacter.GetCurrentLife());
            Assert.Equal("HurtInTheAir", enemy.CombatFsm.currentStateName);
            var counter = GameObject.Find("ComboCounter").transform.Find("Canvas/Components/Text");
            // The combo counter shows x3, one per landed hit.
            Assert.Equal("x3", counter.GetComponent<TMPro.TMP_Text>().text);
            NoErrors();
        }

        [Fact]
        public void KAfterTheFirstPunchKicksAndTheNextComboLands()
        {
            NonPlayableCharacters.NpcFSM enemy = null;
            Begin(() => enemy = Enemy(new Vector3(1.5f, 0f)));
            Passive(enemy);
            var life = enemy.GameCharacter.GetCurrentLife();
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.2f);
            GameStart.Tap(KeyCode.K);
            var fast = Player.MeleeFSM.GetState<global::ElreZo.StateMachine.StateMachineMB>("FastCombo");
            // K after the first punch switches the FastCombo into a kick.
            Assert.Equal("ComboKick", fast.currentStateName);
            EngineLoop.Seconds(1f);
            // The punch and the kick cost 5 in total.
            Assert.Equal(life - 5, enemy.GameCharacter.GetCurrentLife());
            Assert.Equal("Idle", Melee);
            NoErrors();
        }

        [Fact]
        public void AJumpKickHitsFromTheAirAndTheJumpEndsLanding()
        {
            NonPlayableCharacters.NpcFSM enemy = null;
            Begin(() => enemy = Enemy(new Vector3(1.5f, 0f)));
            Passive(enemy);
            GameStart.Tap(KeyCode.Space);
            GameStart.Tap(KeyCode.J);
            var air = Player.MeleeFSM.GetState<global::ElreZo.StateMachine.StateMachineMB>("AirCombo");
            Assert.Equal("JumpKick", air.currentStateName);
            EngineLoop.Seconds(0.4f);
            // The jump kick alone takes the enemy from 12 to 10.
            Assert.Equal(10, enemy.GameCharacter.GetCurrentLife());
            EngineLoop.Seconds(1f);
            // The jump finishes with a landing back in Idle.
            Assert.Equal("Idle", Melee);
            NoErrors();
        }
    }
}
