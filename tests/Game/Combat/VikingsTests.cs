/*
 * Tests the Vikings using the same Place and HurtsThePlayer helpers as the other enemy tests.
 * Scripted cases force a combat state by name. Other cases track events or callbacks to count
 * deaths and state entries. The wall test builds its own scene: an axe man, a wall and the player
 * near that wall, with the axe spawned directly.
 */
using System;
using System.Collections.Generic;
using Start.Prefabs;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.EnemyTests;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The Vikings against the player.</summary>
    public class VikingsTests
    {
        /// <summary>
        /// Factories by name; TechnoExploder is left out of the Theory and has its own test.
        /// </summary>
        static readonly Dictionary<string, Func<GameObject>> Vikings = new Dictionary<string, Func<GameObject>>
        {
            ["AxeMan"] = () => Start.Prefabs.Vikings.AxeMan(Vector3.zero),
            ["ShieldMan"] = () => Start.Prefabs.Vikings.ShieldMan(Vector3.zero),
            ["TechnoExploder"] = () => Start.Prefabs.Vikings.TechnoExploder(Vector3.zero),
        };

        [Theory]
        [InlineData("AxeMan")] [InlineData("ShieldMan")]
        public void SeeksApproachesAndHurtsThePlayer(string viking)
        {
            Place(Vikings[viking], 6f);
            Assert.True(HurtsThePlayer(45f));
            NoErrors();
        }

        [Fact]
        public void TheAxeManIsHitThrownAndDies()
        {
            HitThrownAndKilled(Place(Vikings["AxeMan"], 1.5f));
        }

        [Fact]
        public void TheAxeManThrowsHisAxeFromAfar()
        {
            var axeMan = Place(Vikings["AxeMan"], 9f);
            EngineLoop.Frames(2);
            axeMan.CombatFsm.SetCurrentState("ThrowAxeAttack");
            Assert.True(HurtsThePlayer(2f));
            // Still past x 8 after being placed at 9, so the damage came from the thrown axe, not
            // from walking in.
            Assert.True(axeMan.RootTr.position.x > 8f);
            NoErrors();
        }

        [Fact]
        public void TheAxeManFightsAndRechoosesHisTargetOnlyEveryFiveSeconds()
        {
            var axeMan = Place(Vikings["AxeMan"], 6f);
            int seeking = 0;
            // Counts every entry into SeekingTarget during 9 s; a 5 s gap allows the first choice
            // and at most one more.
            axeMan.CombatFsm.AddCallbackForStateStarted("SeekingTarget", () => seeking++);
            EngineLoop.Seconds(9f);
            Assert.True(seeking <= 2);
            NoErrors();
        }

        [Fact]
        public void TheThrownAxeStillHitsTwiceBesideAWall()
        {
            NonPlayableCharacters.NpcFSM axeMan = null;
            Begin(() =>
            {
                // Builds a wall at x −13.6 with a 0.6 × 30 collider on the Wall layer; −12.5 is
                // passed to Begin.
                Spawner.Stage();
                axeMan = Start.Prefabs.Enemy.Place(Start.Prefabs.Vikings.AxeMan(Vector3.zero), new Vector3(5f, 0f));
                var wall = new GameObject("Wall") { layer = LayerSettings.Layer("Wall") };
                wall.transform.position = new Vector3(-13.6f, 0f);
                wall.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 30f);
            }, -12.5f);
            Passive(axeMan);
            // true includes inactive objects, so the axe is found even when it is not active yet.
            var axe = UnityEngine.Object.FindObjectOfType<global::Game.NonPlayableCharacters.Viking_AxeMan.Scripts.Axe.Axe>(true);
            var life = Player.Character.GetCurrentLife();
            // Spawns the axe at x −7.9 on the player's row, flying in the −1 direction toward the
            // wall.
            axe.Spawn(new Vector3(-7.9f, Player.transform.position.y), -1);
            EngineLoop.Seconds(0.5f);
            // A loss of at least 3 life is required.
            Assert.True(life - Player.Character.GetCurrentLife() >= 3);
            // The axe deactivates after it has done its damage.
            Assert.False(axe.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void TheShieldTakesThePunchesUntilItBreaks()
        {
            var shieldMan = Passive(Place(Vikings["ShieldMan"], 1.5f));
            var shield = shieldMan.RootTr.GetComponentInChildren<global::Game.NonPlayableCharacters.Viking_ShieldMan.Scripts.Shield>();
            var life = shieldMan.GameCharacter.GetCurrentLife();
            // Punches at most 12 times, stopping as soon as the shield breaks.
            for (int i = 0; i < 12 && !shield.IsBroken; i++)
            {
                GameStart.Tap(KeyCode.J);
                EngineLoop.Seconds(0.25f);
            }
            Assert.True(shield.IsBroken);
            // The shield takes every punch, so the shield man's life is unchanged, and the break
            // puts him in Hurt.
            Assert.Equal(life, shieldMan.GameCharacter.GetCurrentLife());
            Assert.Equal("Hurt", shieldMan.CombatFsm.currentStateName);
            NoErrors();
        }

        [Fact]
        public void TheTechnoExploderBlowsUpBesideThePlayer()
        {
            var exploder = Place(Vikings["TechnoExploder"], 6f);
            var dead = 0;
            Outriders.Events.EventQueue.instance.AddListener("NPC_DEAD", e => dead++);
            Assert.True(HurtsThePlayer(20f));
            EngineLoop.Seconds(1f);
            // Exactly one NPC_DEAD event must follow the explosion.
            Assert.Equal(1, dead);
            // The exploder's root object is deactivated after it blows up.
            Assert.False(exploder.RootTr.gameObject.activeSelf);
            NoErrors();
        }
    }
}
