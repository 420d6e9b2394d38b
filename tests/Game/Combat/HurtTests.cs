/*
 * Follows the player through being hurt: thrown by an enemy's uppercut, falling into a cliff and
 * dying. States samples the player's combat state once per frame and keeps each change in order.
 * The tests compare that sequence with the expected path, so a state that is entered and left
 * within one frame would not appear. Life is asserted after each event.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The player hurt, thrown through the air, on the ground and getting up; falling into a cliff.</summary>
    public class HurtTests
    {
        /// <summary>Runs frames while the condition holds, recording each new combat state.</summary>
        static List<string> States(float seconds)
        {
            var states = new List<string>();
            // Runs seconds × 60 frames, so States(5f) samples 300 frames. The first entry is the
            // state when the call starts.
            for (int i = 0; i < seconds * 60; i++)
            {
                // Only consecutive repeats are dropped, so a state re-entered later appears again.
                // For example, "Melee" is both first and last in the uppercut test.
                if (states.Count == 0 || states[states.Count - 1] != Machine.currentStateName) states.Add(Machine.currentStateName);
                EngineLoop.Frame();
            }
            return states;
        }

        [Fact]
        public void ReleasedFromAGrabTheEnemyUppercutsThePlayerWhoFallsAndGetsUp()
        {
            NonPlayableCharacters.NpcFSM enemy = null;
            Begin(() => enemy = Enemy(new Vector3(1.5f, 0f)));
            // Waits at most 600 frames for the enemy to reach PrepareAttack before the player
            // acts.
            for (int i = 0; i < 600 && enemy.CombatFsm.currentStateName != "PrepareAttack"; i++) EngineLoop.Frame();
            // Taps toward whichever side the enemy is on, so the player faces it before H grabs.
            GameStart.Tap(enemy.transform.position.x < Player.transform.position.x ? KeyCode.A : KeyCode.D);
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.3f);
            Assert.Equal("Grabbed", enemy.CombatFsm.currentStateName);
            var states = States(5f);
            // GetRange throws if fewer than four states were recorded, so a missing step fails
            // here too.
            Assert.Equal(new[] { "Melee", "HurtInTheAir", "GetUp", "Melee" }, states.GetRange(0, 4));
            // Only a bound is checked: the uppercut costs at least 3.
            Assert.True(Player.Character.GetCurrentLife() <= 97);
            NoErrors();
        }

        [Fact]
        public void WalkingIntoACliffThePlayerFallsLosesLifeAndClimbsBack()
        {
            Begin(() => Start.Prefabs.CombatElements.Cliff(new Vector3(4f, 0f), new Vector2(2f, 2f), new Vector3(1f, 0f)));
            // Holds D for 0.9 s to walk right into the cliff, which is centred at x 4.
            Input.Press(KeyCode.D);
            EngineLoop.Seconds(0.9f);
            Input.Release(KeyCode.D);
            Assert.Equal("FallingInCliff", Machine.currentStateName);
            Assert.Equal(new[] { "FallingInCliff", "RecoverAfterCliffFall", "Melee" }, States(3f));
            // The fall costs 12: 100 → 88.
            Assert.Equal(88, Player.Character.GetCurrentLife());
            // After climbing back the player is at x ≈ 1, matching the cliff's third argument.
            Assert.Equal(1f, Player.transform.position.x, 1);
            NoErrors();
        }

        [Fact]
        public void ThePlayersDeathRaisesPlayerDeadAndTheLifeBarEmpties()
        {
            Begin(() => Start.Prefabs.CombatElements.Cliff(new Vector3(4f, 0f), new Vector2(2f, 2f), new Vector3(1f, 0f)));
            var dead = 0;
            Outriders.Events.EventQueue.instance.AddListener("Player_Dead", e => dead++);
            // Leaves exactly 12 life, which is what a cliff fall costs in the test above, so the
            // fall is lethal.
            Player.Character.Damage(88);
            Hold(KeyCode.D, 0.9f);
            EngineLoop.Seconds(1.5f);
            Assert.Equal("Dead", Machine.currentStateName);
            Assert.Equal(1, dead);
            // The player's death must also move the GameDirector's state machine to GameOver.
            Assert.Equal("GameOver", GameObject.Find("GameDirector").GetComponent<global::ElreZo.StateMachine.StateMachineMB>().currentStateName);
            var bar = GameObject.Find("PlayerLifeBar").transform.Find("Canvas/Elements/Container/Life/Bar");
            // The life bar's image must be fully empty, with a fill amount of 0.
            Assert.Equal(0f, bar.GetComponent<UnityEngine.UI.Image>().fillAmount);
        }
    }
}
