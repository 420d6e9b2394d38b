/*
 * Checks when a hit lands: the team, the y row, each attack counting once, the killing blow,
 * poison and combo cancelling. Enemies start at 12 life, and a player punch costs 2. Teams are
 * changed directly on the HitReceiver between punches, so each punch tests one rule in the same
 * scene.
 */
using global::Game.Combat;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The rules hits rest on: teams, the Y row, hit results, modifiers and how a combo is cancelled.</summary>
    public class RulesTests
    {
        [Fact]
        public void APunchHitsOnlyAnEnemyTeamOnThePlayersRow()
        {
            NonPlayableCharacters.NpcFSM offRow = null, ally = null;
            // offRow stands at y 1.5, off the player's row at y 0, while ally is directly in front
            // on it.
            Begin(() => { offRow = Enemy(new Vector3(1.5f, 1.5f)); ally = Enemy(new Vector3(1.5f, 0f)); });
            Passive(offRow);
            Passive(ally);
            // Giving the enemy the player's team should make it immune to the punch.
            ally.CombatFsm.Selector.HitReceiver.team = Team.Player;
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.5f);
            Assert.Equal(12, offRow.GameCharacter.GetCurrentLife());
            // Neither is hit: one is off the row, the other is on the same team.
            Assert.Equal(12, ally.GameCharacter.GetCurrentLife());
            Assert.Equal("Idle", Melee);

            // NotTargetable also turns the punch away.
            ally.CombatFsm.Selector.HitReceiver.team = Team.NotTargetable;
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.5f);
            Assert.Equal(12, ally.GameCharacter.GetCurrentLife());

            ally.CombatFsm.Selector.HitReceiver.team = Team.Enemy;
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.5f);
            // As Team.Enemy it is hit, 12 → 10, while offRow is still untouched.
            Assert.Equal(10, ally.GameCharacter.GetCurrentLife());
            Assert.Equal(12, offRow.GameCharacter.GetCurrentLife());
            NoErrors();
        }

        [Fact]
        public void AnAttackCountsOnceAndOnlyTheKillingHitIsADeath()
        {
            NonPlayableCharacters.NpcFSM enemy = null;
            Begin(() => enemy = Enemy(new Vector3(3f, 0f)));
            var receiver = enemy.CombatFsm.Selector.HitReceiver;
            // Local helper that builds a hit with a given id and damage, always sourced from the
            // player.
            HitDescriptor Hit(string id, int damage) => new HitDescriptor(id, damage, 1, false, false, Player.transform, Vector2.zero);

            Assert.True(receiver.Hit(Hit("a", 2)).success);
            // A repeated id is refused, so one attack counts only once; life is 12 − 2 = 10.
            Assert.False(receiver.Hit(Hit("a", 2)).success);
            Assert.Equal(10, enemy.GameCharacter.GetCurrentLife());
            // Ten damage on 10 life kills, so this result reports the death.
            var killing = receiver.Hit(Hit("b", 10));
            Assert.True(killing.deathAfterHit);
            EngineLoop.Frames(2);
            // After two frames a further hit on the dead enemy is not reported as another death.
            Assert.False(receiver.Hit(Hit("c", 1)).deathAfterHit);
            NoErrors();
        }

        [Fact]
        public void PoisonHurtsAndSlowsOnlyOnThePuddlesRowAndEndsLeavingIt()
        {
            Begin(() => Start.Prefabs.CombatElements.Puddle(new Vector3(0f, 1.5f)));
            EngineLoop.Seconds(1.1f);
            // A puddle off the player's row does nothing in 1.1 s.
            Assert.Equal(100, Player.Character.GetCurrentLife());

            Begin(() => Start.Prefabs.CombatElements.Puddle(new Vector3(0f, 0f)));
            EngineLoop.Seconds(1.1f);
            Assert.Equal(98, Player.Character.GetCurrentLife());
            // On the row it costs 2 and halves movement through the selector's modifier.
            Assert.Equal(0.5f, Machine._selector.Modifiers.Movement);
            // Walking right for 1.2 s leaves the puddle, after which life stays the same and
            // movement is back to 1.
            Hold(KeyCode.D, 1.2f);
            var life = Player.Character.GetCurrentLife();
            EngineLoop.Seconds(1.1f);
            Assert.Equal(life, Player.Character.GetCurrentLife());
            Assert.Equal(1f, Machine._selector.Modifiers.Movement);
            NoErrors();
        }

        [Fact]
        public void AJumpOrAStepAtTheEndOfAHitCancelsTheCombo()
        {
            NonPlayableCharacters.NpcFSM enemy = null;
            Begin(() => enemy = Enemy(new Vector3(1.5f, 0f)));
            Passive(enemy);
            GameStart.Tap(KeyCode.J);
            // Space is held during the first punch. The punch still lands (12 → 10), and the jump
            // cancels the combo into AirCombo.
            Input.Press(KeyCode.Space);
            EngineLoop.Seconds(0.4f);
            Input.Release(KeyCode.Space);
            Assert.Equal(10, enemy.GameCharacter.GetCurrentLife());
            Assert.Equal("AirCombo", Melee);
            EngineLoop.Seconds(1.5f);

            GameStart.Tap(KeyCode.J);
            Input.Press(KeyCode.S);
            EngineLoop.Seconds(0.4f);
            // In the same way, S after a punch cancels into walking.
            Assert.Equal("Walking", Melee);
            Input.Release(KeyCode.S);
            NoErrors();
        }
    }
}
