/*
 * Runs the Black Warriors, built by the scenes' own builders, against the player. Warriors maps
 * theory names to builders, and Place stages a fight with the chosen warrior at a given x. Some
 * tests record state entries through AddCallbackForStateStarted and poll in 0.1 s steps until the
 * recorded count changes or a bound runs out. The entrance test opens a whole scene after
 * resetting its checkpoint status. The off-graph test runs its frames on a separate thread so that
 * a hang fails by timeout.
 */
using System;
using System.Collections.Generic;
using Game.Combat.Enemy.Shooter;
using Game.NonPlayableCharacters.BW_Gemelier.Scripts;
using NonPlayableCharacters.BW_Bully;
using Start.Prefabs;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.EnemyTests;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The Black Warriors against the player.</summary>
    public class BlackWarriorsTests
    {
        /// <summary>
        /// The keys must match the InlineData strings, and each lambda builds a new warrior per
        /// test.
        /// </summary>
        static readonly Dictionary<string, Func<GameObject>> Warriors = new Dictionary<string, Func<GameObject>>
        {
            ["Bully"] = () => Bully.Build(Vector3.zero),
            ["Shooter"] = () => BlackWarriors.Shooter(Vector3.zero),
            ["Tank"] = () => BlackWarriors.Tank(Vector3.zero),
            ["Gemelier"] = () => BlackWarriors.Gemelier(Vector3.zero),
            ["Biker"] = () => BlackWarriors.Biker(Vector3.zero),
        };

        [Theory]
        [InlineData("Bully")] [InlineData("Shooter")] [InlineData("Tank")]
        [InlineData("Gemelier")] [InlineData("Biker")]
        public void SeeksApproachesAndHurtsThePlayer(string warrior)
        {
            Place(Warriors[warrior], 6f);
            Assert.True(HurtsThePlayer(45f));
            NoErrors();
        }

        [Fact]
        public void TheMaskedBullyPreparesAChargeThatRunsAtThePlayerOnItsRow()
        {
            var masked = Place(() => Bully.Build(Vector3.zero, BW_BullyFSM.Type.Black), 6f);
            var states = new List<string>();
            // Records entries into either state, in order, so the test sees which one came first.
            foreach (var state in new[] { "PrepareCharge", "ChargePunch" })
                masked.CombatFsm.AddCallbackForStateStarted(state, () => states.Add(state));
            // Waits up to 20 s for the first entry, which must be PrepareCharge alone.
            for (int i = 0; i < 200 && states.Count == 0; i++) EngineLoop.Seconds(0.1f);
            Assert.Equal(new[] { "PrepareCharge" }, states);
            // The player steps onto its row, out of its punch's reach: the prepared charge runs at him.
            Player.transform.position = masked.CombatFsm.Selector.Position + Vector3.left * 6f;
            // Within 2 s of the player's move, the prepared charge must turn into ChargePunch.
            for (int i = 0; i < 20 && states.Count == 1; i++) EngineLoop.Seconds(0.1f);
            Assert.Equal(new[] { "PrepareCharge", "ChargePunch" }, states);
            Assert.True(HurtsThePlayer(1f));
            NoErrors();
        }

        [Theory]
        [InlineData("Bully")] [InlineData("Shooter")] [InlineData("Tank")]
        public void IsHitThrownAndDies(string warrior)
        {
            HitThrownAndKilled(Place(Warriors[warrior], 1.5f));
        }

        [Fact]
        public void TheTurretShootsThePlayerFromAfar()
        {
            // In turret mode, 8 to the right. Exactly one Shot has started by the time the player
            // is first hurt.
            var turret = Place(() => BlackWarriors.Shooter(Vector3.zero, ShooterEnemy.Mode.Turret), 8f);
            int shots = 0;
            turret.CombatFsm.AddCallbackForStateStarted("Shot", () => shots++);
            Assert.True(HurtsThePlayer(6f));
            Assert.Equal(1, shots);
            EngineLoop.Seconds(0.5f);
            // 0.5 s later the player stands left of x = -1, on the side away from the turret.
            Assert.True(Player.transform.position.x < -1f);
            NoErrors();
        }

        [Fact]
        public void TheArmourTakesAKillingHitAndBreaks()
        {
            // The killing hit leaves the armoured bully at 6 life and shows its BrokenArmor
            // sprite, so the armour takes the hit instead of death.
            var armored = Passive(Place(() => Bully.Build(Vector3.zero, BW_BullyFSM.Type.Armored), 1.5f));
            armored.CombatFsm.Selector.HitReceiver.Hit(global::Game.Combat.HitDescriptor.HugeDamage("Test", 1, Player.transform));
            Assert.Equal(6, armored.GameCharacter.GetCurrentLife());
            Assert.True(armored.RootTr.Find("NpcSprite/BrokenArmor").gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void HitOffItsBikeTheRiderFightsOnFootAndTheBikeBlowsUp()
        {
            var bike = Place(() => BlackWarriors.Biker(Vector3.zero), 8f);
            // Index 1 relies on hierarchy order: the first NpcFSM under the root is the bike's
            // own, and the second is the rider's.
            var rider = bike.RootTr.GetComponentsInChildren<NonPlayableCharacters.NpcFSM>()[1];
            EngineLoop.Seconds(1f);
            // A plain punch with knock-back (0.5, 0.3), struck from the player's current position.
            var punch = new global::Game.Combat.HitDescriptor("Punch", 2, 1, false, false, Player.transform.position, Player.transform, new Vector2(0.5f, 0.3f));
            rider.CombatFsm.Selector.HitReceiver.Hit(punch);
            Assert.Equal("Drifting", bike.CombatFsm.currentStateName);
            // The rider is moved under NpcGroup, so he stays in play after the bike's root is
            // switched off 6 s later and can still hurt the player.
            Assert.Equal(GameObject.Find("NpcGroup").transform, rider.RootTr.parent);
            EngineLoop.Seconds(6f);
            Assert.False(bike.RootTr.gameObject.activeSelf);
            Assert.True(HurtsThePlayer(10f));
            NoErrors();
        }

        [Fact]
        public void InTheEntranceEachOfTheBikersApproachesEndsInACharge()
        {
            // The checkpoint status is static and would otherwise carry over from an earlier test.
            BW_Combat_Scene_Finished.ResetCheckpointStatus();
            Open("BlackWarriorsEntrance");
            EngineLoop.Frame();
            int charges = 0;
            // Counts every charge the entrance biker prepares, across all of its approaches.
            GameObject.Find("BW_Biker").GetComponentInChildren<NonPlayableCharacters.NpcFSM>().CombatFsm.AddCallbackForStateStarted("PrepareCharge", () => charges++);
            // The third approach, from the right again, comes with the camera a little left of where it stood.
            for (int i = 0; i < 200 && charges < 3; i++) EngineLoop.Seconds(0.1f);
            Assert.Equal(3, charges);
            NoErrors();
        }

        [Fact]
        public void ABullyWhoseSlotLiesOffTheGraphAsksAgainEachFrameAndTheFightGoesOn()
        {
            // The player by the graph's left edge: the bully's slot left of him lies off it, so each
            // path to it stops short and the brain asks for it again in the path's callback, which
            // the pathfinding works out at the next frame.
            int paths = 0;
            // The frames run on a background thread joined with a 30 s timeout, so a hang fails
            // the test instead of blocking the run. Join also makes the thread's writes to paths
            // visible here.
            var fight = new System.Threading.Thread(() =>
            {
                NonPlayableCharacters.NpcFSM bully = null;
                Begin(() =>
                {
                    Spawner.Stage();
                    // The bully is at x = -20.2 and -19.5 is passed to Begin, so the slot left of
                    // the player lies off the graph.
                    bully = Start.Prefabs.Enemy.Place(Bully.Build(Vector3.zero, BW_BullyFSM.Type.Bald, true), new Vector3(-20.2f, 0f));
                }, -19.5f);
                bully.CombatFsm.AddCallbackForStateStarted("FollowSlot", () => paths++);
                EngineLoop.Frames(30);
            }) { IsBackground = true };
            fight.Start();
            Assert.True(fight.Join(30000), "the frames never ended");
            // Thirty frames give exactly 30 FollowSlot entries, one request per frame, and the
            // fight keeps running.
            Assert.Equal(30, paths);
            NoErrors();
        }

        [Fact]
        public void ATankLeftOfThePlayerChargesInPlaceFacingHim()
        {
            // At x = -5, left of the player. Five frames let it start before Charge is forced.
            var tank = Place(() => BlackWarriors.Tank(Vector3.zero), -5f);
            EngineLoop.Frames(5);
            tank.CombatFsm.SetCurrentState("Charge");
            EngineLoop.Seconds(0.3f);
            Assert.Equal("Charge", tank.CombatFsm.currentStateName);
            // After 0.3 s it is still charging in place and faces right, toward the player.
            Assert.True(global::Game.Combat.Facing.IsFacingRight(tank.CombatFsm.Selector.Transform));
            NoErrors();
        }

        [Fact]
        public void ThePoisonersAuraLeavesPoisonPuddlesOnceDropped()
        {
            // A passive poisoner at x = 1 leaves no puddle in 5.5 s while alive. After the killing
            // hit, exactly one puddle lies within 5.5 s.
            var poisoner = Passive(Place(() => BlackWarriors.Gemelier(Vector3.zero, BWGemelierCombatFsm.Type.Poisoner), 1f));
            EngineLoop.Seconds(5.5f);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Assets.Game.Combat.EffectPuddle.Poison.PoisonPuddle>());
            poisoner.CombatFsm.Selector.HitReceiver.Hit(global::Game.Combat.HitDescriptor.HugeDamage("Test", 1, Player.transform));
            EngineLoop.Seconds(5.5f);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Assets.Game.Combat.EffectPuddle.Poison.PoisonPuddle>());
            // The puddle lies at its feet, on its plane: the player beside it stands in it, slowed.
            Assert.Equal(0.5f, Machine._selector.Modifiers.Movement);
            NoErrors();
        }
    }
}
