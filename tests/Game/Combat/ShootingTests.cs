/*
 * Tests pickups through key taps. The shooting test listens for Shot_Done and checks that a shot
 * is fired only when a bullet was picked up. The food test checks the amount of life given back.
 */
using System.Collections.Generic;
using Outriders.Events;
using Start.Prefabs;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>Picking up bullets and shooting them; picking up food.</summary>
    public class ShootingTests
    {
        [Fact]
        public void APickedBulletIsShotAtTheEnemyAndWithoutBulletsTheGunOnlyClicks()
        {
            NonPlayableCharacters.NpcFSM enemy = null;
            Begin(() =>
            {
                enemy = Enemy(new Vector3(5f, 0f));
                CombatElements.Bullet(new Vector3(0f, 0f));
            });
            Passive(enemy);
            var shots = new List<string>();
            // Records the key of every Shot_Done event, so an empty list means no shot was fired.
            EventQueue.instance.AddListener("Shot_Done", e => shots.Add(e.key));
            GameStart.Tap(KeyCode.Q);
            Assert.Equal("Shooting", Machine.currentStateName);
            EngineLoop.Seconds(0.5f);
            Assert.Empty(shots);
            // With no bullets, Q still enters Shooting and returns to Melee, but fires nothing.
            Assert.Equal("Melee", Machine.currentStateName);

            GameStart.Tap(KeyCode.H);
            Assert.Equal("Picking", Melee);
            EngineLoop.Seconds(0.4f);
            // H on the bullet lying at the origin adds one round.
            Assert.Equal(1, Player.BulletCollection.Remaining);
            GameStart.Tap(KeyCode.Q);
            EngineLoop.Seconds(0.5f);
            Assert.Single(shots);
            Assert.Equal(0, Player.BulletCollection.Remaining);
            // One shot uses the round and leaves the enemy at 6.
            Assert.Equal(6, enemy.GameCharacter.GetCurrentLife());
            NoErrors();
        }

        [Fact]
        public void FoodGivesBackAQuarterOfTheLife()
        {
            Begin(() => CombatElements.Life(new Vector3(0f, 0f)));
            Player.Character.Damage(50);
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.4f);
            // Food restores a quarter of the maximum, not of the current life: 100 − 50 + 25 = 75.
            Assert.Equal(75, Player.Character.GetCurrentLife());
            // The food object is gone once eaten.
            Assert.False(GameObject.Find("LifeRecover"));
            NoErrors();
        }
    }
}
