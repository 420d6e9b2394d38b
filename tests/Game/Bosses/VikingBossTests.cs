using System.Collections.Generic;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.NonPlayableCharacters.VikingBoss.Scripts;
using Game.Scenario.UberCity.Tabern.Scripts;
using NonPlayableCharacters;
using UnityEngine;
using Xunit;
using static Tests.Game.Bosses.BossFight;

namespace Tests.Game.Bosses
{
    /// <summary>
    /// The Viking boss in UberCityTabern: its director's entrance, each attack (the dwarf thrown
    /// and caught, or crying and picked up, the get-up slam that breaks the floor, the jump and
    /// the rocks, the spikes, the fury), the defeat and the director's end; then the rules of its
    /// hits and its brain.
    /// </summary>
    public class VikingBossTests
    {
        static NpcFSM Fsm => Boss("VikingBoss");
        static VikingBossCombatFsm Machine => (VikingBossCombatFsm)Fsm.CombatFsm;
        static Selector Player => SelectorsManager.Player.CombatFSM._selector;

        /// <summary>The tavern, run (after what the test sets as it starts) until the director has set the combat up and the boss seeks the player.</summary>
        static void Fight(System.Action atStart = null)
        {
            Begin("UberCityTabern");
            atStart?.Invoke();
            Assert.True(Until(() => Fsm.currentStateName == "Combat" && SelectorsManager.Player.CombatFSM.currentStateName == "Melee", 12f));
            // The guards the director brings in leave the player to the boss.
            foreach (var guard in new[] { "Viking_AxeMan(Clone)", "Viking_ShieldMan(Clone)" }) GameObject.Find(guard).SetActive(false);
            EngineLoop.Frames(2);
        }

        /// <summary>Puts the boss at an offset from the player, facing it, in the state.</summary>
        static void Put(Vector3 offset, string state)
        {
            Machine.Selector.RootTr.position = Player.Position + offset;
            Machine.Selector.FaceTo(Player.Transform);
            Machine.SetCurrentState(state);
        }

        /// <summary>Puts the boss as Put does; runs until the condition or the seconds.</summary>
        static bool From(Vector3 offset, string state, System.Func<bool> until, float seconds)
        {
            Put(offset, state);
            return Until(until, seconds);
        }

        /// <summary>A weak hit of the player's on the boss.</summary>
        static HitResult Punch(int damage) => Machine.Selector.HitReceiver.Hit(new HitDescriptor(AttackRegistry.GenerateAttackId("test"), damage,
            Player.FacingDir, false, false, Player.Position, Player.Transform, new Vector2(0.5f, 0.3f)));

        static int PlayerLife => Player.Character.GetCurrentLife();

        [Fact]
        public void TheDirectorBringsTheBossInAndItsDefeatLoadsTheOffice()
        {
            // The live boss comes in where the ensemble of Jotun and the dwarf stood, not where the scene placed him.
            Fight(() => Object.FindObjectOfType<StartVikingBossCombat>().dwarfAndJotunEnsembleObject.transform.position = new Vector3(3f, 1f));
            Assert.Equal(new Vector3(3f, 1f), Machine.Selector.Position);
            Assert.True(GameObject.Find("BossLifeBar").activeSelf);
            Assert.True(Until(() => Machine.currentStateName == StatesDefinition.MELEE_ATTACK, 10f));
            // On the ground he takes the whole hit.
            Machine.SetCurrentState("InGround");
            Assert.True(Hit(Fsm, 60).success);
            Assert.True(Fsm.CombatFsm.IsDead);
            Assert.True(Until(() => Scene == "BlackWarriorsOffice", 8f));
            Assert.Equal(99, StoryStepManager.GetStoryStep("vikings").step);
            NoErrors();
        }

        [Fact]
        public void TheDwarfThrownHitsThePlayerAndFliesBackToBeCaught()
        {
            Fight();
            int life = PlayerLife;
            Assert.True(From(new Vector3(8f, 0f), StatesDefinition.THROW_DWARF, () => PlayerLife < life, 3f));
            Assert.True(Until(() => Machine.currentStateName == StatesDefinition.CATCH_DWARF, 4f));
            Assert.False(Machine.dwarf.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void TheDwarfMissingHitsTheWallCriesAndIsPickedUpThenTheBossRisesBreakingTheFloor()
        {
            Fight();
            Assert.True(From(new Vector3(8f, 3f), StatesDefinition.THROW_DWARF, () => Machine.currentStateName == StatesDefinition.GO_TO_PICK_DWARF, 6f));
            Assert.True(Until(() => Machine.currentStateName == StatesDefinition.CRADLE_DWARF, 4f));
            // Cradling, he takes the player's hits.
            Assert.True(Punch(5).success);
            Assert.Equal(55, Fsm.GameCharacter.GetCurrentLife());
            Assert.True(Until(() => Machine.currentStateName == "GetUp", 4f));
            Assert.True(Until(() => GameObject.Find("VikingFloorBreaking(Clone)") != null, 2f));
            NoErrors();
        }

        [Fact]
        public void AtFuryTheGetUpJumpsAndTheRocksEmergeUnderThePlayer()
        {
            Fight();
            Put(new Vector3(6f, 0f), "Approach");
            Assert.True(Punch(25).success);
            Assert.True(Until(() => Machine.currentStateName == StatesDefinition.INCREASE_FURY, 2f));
            Assert.True(Until(() => Machine.currentStateName == StatesDefinition.CHARGE, 6f));
            int life = PlayerLife;
            var states = new List<string>();
            Assert.True(From(new Vector3(12f, 0f), "GetUp", () =>
            {
                if (states.Count == 0 || states[^1] != Machine.currentStateName) states.Add(Machine.currentStateName);
                return Machine.currentStateName == StatesDefinition.SPAWN_ROCKS;
            }, 6f));
            Assert.Equal(new[] { "GetUp", StatesDefinition.JUMP_IN_THE_AIR, StatesDefinition.SPAWN_ROCKS }, states);
            Assert.True(Until(() => PlayerLife < life, 3f));
            Assert.NotEmpty(Object.FindObjectsOfType<global::Game.NonPlayableCharacters.VikingBoss.Scripts.Rocks.Rock.EmergingRock>());
            NoErrors();
        }

        [Fact]
        public void TheSpikesOnTheWallsHurtThePlayerOncePerSecond()
        {
            Fight();
            Machine.Selector.RootTr.position = new Vector3(0f, 5f);
            int life = PlayerLife;
            Player.RootTr.position = new Vector3(-19f, 0f);
            Assert.True(Until(() => PlayerLife < life, 1f));
            Assert.Equal(life - 3, PlayerLife);
            NoErrors();
        }

        [Fact]
        public void TheFuryRisesBelowTwoThirdsOfItsLifeAndNoHitHurtsTheBossRaisingItOrSmashingTheRocks()
        {
            Fight();
            Put(new Vector3(6f, 0f), "Approach");
            Assert.True(Punch(20).success);
            Assert.False(Until(() => Machine.currentStateName == StatesDefinition.INCREASE_FURY, 1f));
            Put(new Vector3(6f, 0f), "Approach");
            Assert.True(Punch(1).success);
            Assert.True(Until(() => Machine.currentStateName == StatesDefinition.INCREASE_FURY, 1f));
            Assert.True(Hit(Fsm, 10).success);
            Assert.Equal(39, Fsm.GameCharacter.GetCurrentLife());
            Machine.SetCurrentState(StatesDefinition.SPAWN_ROCKS);
            Assert.False(Hit(Fsm, 10).success);
            Assert.Equal(39, Fsm.GameCharacter.GetCurrentLife());
            Assert.False(Machine.OnGrab(null));
            NoErrors();
        }

        [Fact]
        public void AHitFromFullLifeToBelowAThirdRaisesTheFuryTwiceThenTheBossChargesButFarNotAgainWhileItsCooldownRuns()
        {
            Fight();
            Put(new Vector3(6f, 0f), "Approach");
            int raised = 0;
            Outriders.Events.EventQueue.instance.AddListener("Viking_Boss_Increased_Fury_Level", _ => raised++);
            Assert.True(Punch(45).success);
            Assert.True(Until(() => Machine.currentStateName == StatesDefinition.CHARGE, 8f));
            Assert.Equal(2, raised);
            Assert.True(Until(() => Machine.currentStateName != StatesDefinition.CHARGE, 5f));
            // The player out of the boss's detector, far away: no charge while its cooldown runs.
            var detector = Machine.GetComponentInChildren<TargetDetector>();
            detector.gameObject.SetActive(false);
            detector.isNearby = false;
            Assert.False(Until(() => Machine.currentStateName == StatesDefinition.CHARGE, 9f));
            NoErrors();
        }
    }
}
