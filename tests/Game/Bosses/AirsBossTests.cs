/*
 * Drives the AIRS boss fight in LabyrinthCombatBoss. Fight resets the CombatDirector's static
 * checkpoint flag, loads the room and waits until the boss machine is idle. Vulnerable waits for a
 * hand to lie open, and Punch hits that hand's hurt box as the player would. The tests then check
 * damage, the rage levels, the brain's turn order, the disket throws, the defeat's scene change
 * and the retry path, with Until waiting up to a limit in seconds.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.NonPlayableCharacters.AIRS_Boss.Hand;
using Game.NonPlayableCharacters.AIRS_Boss.Scripts.States;
using Game.Scenario.UberCity.AIRS.Combat.BossCombat.Scripts;
using UnityEngine;
using Xunit;
using static Tests.Game.Bosses.BossFight;

namespace Tests.Game.Bosses
{
    /// <summary>The AIRS TV boss in LabyrinthCombatBoss: its hands, its rage levels, its brain and its CombatDirector.</summary>
    public class AirsBossTests
    {
        /// <summary>
        /// Found again on each read, so it refers to the boss in whichever scene is loaded now.
        /// </summary>
        static AirsBossCombatFsm Machine => Object.FindObjectOfType<AirsBossCombatFsm>();

        /// <summary>The boss's room from its start, the director's static flag as a new session has it; runs to the fight.</summary>
        static AirsBossCombatFsm Fight()
        {
            // The checkpoint flag is static and so outlives scene loads; it is reset first so the
            // fight begins as a new session does.
            CombatDirector.ResetCheckpointStatus();
            Begin("LabyrinthCombatBoss");
            Assert.True(Until(() => Machine.currentStateName == AirsBossCombatFsm.BossStates.IDLE, 14f));
            return Machine;
        }

        /// <summary>The player's punch on a hand's hurt box.</summary>
        static HitResult Punch(AirsBossHand hand, int damage, string id = null)
        {
            var player = SelectorsManager.Player.CombatFSM._selector;
            // A new attack id is generated unless one is given, so repeated punches count as
            // separate attacks. Passing the same id twice lets a test check that one attack only
            // lands once. The hit uses the player's facing and position and the melee type.
            return hand.hurtBox.Hit(new HitDescriptor(id ?? AttackRegistry.GenerateAttackId("test"), damage, player.FacingDir, false, false,
                player.Position, player.Transform, new Vector2(0.5f, 0.3f), HitDescriptor.Type.MELEE));
        }

        /// <summary>Runs until one of the hands lies vulnerable after an attack; that hand.</summary>
        static AirsBossHand Vulnerable(AirsBossCombatFsm boss)
        {
            // Waits up to 16 s. If both hands are vulnerable at once, the left one is returned.
            Assert.True(Until(() => boss.leftHand.currentStateName == AirsBossHand.States.VULNERABLE
                || boss.rightHand.currentStateName == AirsBossHand.States.VULNERABLE, 16f));
            return boss.leftHand.currentStateName == AirsBossHand.States.VULNERABLE ? boss.leftHand : boss.rightHand;
        }

        [Fact]
        public void TheHandsAttackAndTheDefeatLoadsTheOffice()
        {
            var boss = Fight();
            var life = SelectorsManager.Player.Character.GetCurrentLife();
            var hand = Vulnerable(boss);
            // The player's life has dropped by the time a hand is vulnerable, so the hand's attack
            // hit. A single punch of 60 then kills the boss, which goes to DEAD, loads
            // BlackWarriorsOffice within 25 s and sets the airs story step to 199.
            Assert.True(SelectorsManager.Player.Character.GetCurrentLife() < life);

            Assert.True(Punch(hand, 60).deathAfterHit);
            Assert.Equal(AirsBossCombatFsm.BossStates.DEAD, boss.currentStateName);
            Assert.True(Until(() => Scene == "BlackWarriorsOffice", 25f));
            Assert.Equal(199, StoryStepManager.GetStoryStep("airs").step);
            NoErrors();
        }

        [Fact]
        public void TheLabyrinthsOpenBigDoorLoadsTheBossFight()
        {
            CombatDirector.ResetCheckpointStatus();
            Begin("Labyrinth");
            // Setting the central door's step to 2 and reloading the Labyrinth opens the big door.
            // Placing the player at (0, -1) leads to the boss room, where the left hand starts
            // PAUSED.
            StoryStepManager.instance.SetStoryStep("terminal_labyrinth_central_door", 2);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Labyrinth");
            EngineLoop.Seconds(1f);
            SelectorsManager.Player.transform.position = new Vector3(0f, -1f);
            Assert.True(Until(() => Scene == "LabyrinthCombatBoss", 4f));
            Assert.True(Until(() => Machine.leftHand.currentStateName == AirsBossHand.States.PAUSED, 6f));
        }

        [Fact]
        public void AHandTakesDamageOnlyWhileVulnerableAndEachAttackOnce()
        {
            var boss = Fight();
            // A punch before any hand is vulnerable fails. On the vulnerable hand the first hit
            // with id "same" lands and the repeat does not, so only 10 damage is taken and the
            // boss's life goes from 60 to 50.
            Assert.False(Punch(boss.leftHand, 10).success);
            var hand = Vulnerable(boss);
            Assert.True(Punch(hand, 10, "same").success);
            Assert.False(Punch(hand, 10, "same").success);
            Assert.Equal(50, boss._selector.Character.GetCurrentLife());
        }

        [Fact]
        public void TheRageLevelChangesBelowTwoThirdsAndOneThirdOfTheLifeSpeedsTheIdleAndBringsMinions()
        {
            var boss = Fight();
            var hand = Vulnerable(boss);
            // With 60 life, 20 damage leaves 40, exactly two thirds, so the level stays 1 and a
            // single NpcFSM is present. One more point leaves 39 and raises the level to 2, with
            // an idle sine frequency of 2. At 20 left, one third, it is still 2; at 19 it becomes
            // 3, with frequency 4.
            Assert.True(Punch(hand, 20).success);
            Assert.Equal(1, boss.rageConfiguration.level);
            Assert.Single(Object.FindObjectsOfType<NonPlayableCharacters.NpcFSM>());
            Assert.True(Punch(hand, 1).success);
            Assert.Equal(2, boss.rageConfiguration.level);
            Assert.Equal(2f, boss.idleState._sineMovement.frequencyX);
            // From level 2 the minion spawner sends the robots in.
            Assert.True(Until(() => Object.FindObjectsOfType<NonPlayableCharacters.NpcFSM>().Length > 1, 4f));
            Assert.True(Punch(hand, 19).success);
            Assert.Equal(2, boss.rageConfiguration.level);
            Assert.True(Punch(hand, 1).success);
            Assert.Equal(3, boss.rageConfiguration.level);
            Assert.Equal(4f, boss.idleState._sineMovement.frequencyX);
        }

        [Fact]
        public void TheBrainWaitsForTheHandWhoseTurnItIsAndThrowsDisketsEveryTenSeconds()
        {
            var boss = Fight();
            // The left hand goes first; held busy, the right one is not sent in its place.
            boss.leftHand.GoToPaused();
            // After 7 s with the left hand paused, the right one is still idle. The boss then
            // throws diskets within 5 more seconds and leaves that state within 2. Once the left
            // hand is back at the TV, it starts one of its two attacks.
            EngineLoop.Seconds(7f);
            Assert.Equal(AirsBossHand.States.IDLE, boss.rightHand.currentStateName);
            Assert.True(Until(() => boss.currentStateName == AirsBossCombatFsm.BossStates.THROWING_DISKETS, 5f));
            Assert.True(Until(() => boss.currentStateName != AirsBossCombatFsm.BossStates.THROWING_DISKETS, 2f));
            boss.leftHand.BackToTv();
            Assert.True(Until(() => boss.leftHand.currentStateName == AirsBossHand.States.SPLASH_ATTACK
                || boss.leftHand.currentStateName == AirsBossHand.States.DRAG_ATTACK, 3f));
        }

        [Fact]
        public void AHandMidSplashWhenTheBossDiesStaysDead()
        {
            var boss = Fight();
            Assert.True(Until(() => boss.leftHand.currentStateName == AirsBossHand.States.SPLASH_ATTACK, 60f));
            EngineLoop.Seconds(0.2f);
            // The damage and OnHit with Death are applied directly while the left hand is 0.2 s
            // into its splash attack; 4 s later the hand must not have turned vulnerable.
            boss._selector.Character.Damage(1000);
            boss.OnHit(HitResult.Death);
            EngineLoop.Seconds(4f);
            Assert.NotEqual(AirsBossHand.States.VULNERABLE, boss.leftHand.currentStateName);
        }

        [Fact]
        public void ARetryAfterTheCinematicSkipsItAndGoesStraightToTheIntro()
        {
            Fight();
            // The reload follows a full run of Fight, and the checkpoint status that run left is
            // not reset. The left hand must therefore be PAUSED within 2.5 s, and the cinematic
            // object stays inactive.
            UnityEngine.SceneManagement.SceneManager.LoadScene("LabyrinthCombatBoss");
            EngineLoop.Frames(3);
            Assert.True(Until(() => Machine.leftHand.currentStateName == AirsBossHand.States.PAUSED, 2.5f));
            Assert.False(Object.FindObjectOfType<CombatDirector>().bossCinematicGameObject.activeSelf);
        }
    }
}
