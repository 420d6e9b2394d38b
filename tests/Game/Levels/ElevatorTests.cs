using System.Linq;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using NonPlayableCharacters;
using UnityEngine;
using Xunit;
using static Tests.Game.Bosses.BossFight;

namespace Tests.Game.Levels
{
    /// <summary>The Black Warriors' building: the elevator fight, its enemies coming up by the lifts beside it.</summary>
    public class ElevatorTests
    {
        static Transform Player => SelectorsManager.Player.transform;

        /// <summary>How many of the fight's enemies the lifts have brought.</summary>
        static int Brought => GameObject.Find("ElevatorCombatDirector/Enemies").GetComponentsInChildren<EnemyDefinition>(true).Count(enemy => enemy.instance != null);

        /// <summary>Kills up to the given number of the enemies off the lifts and fighting, as the game's huge damage does.</summary>
        static void Kill(int most = 6)
        {
            foreach (var enemy in Object.FindObjectsOfType<NpcFSM>().Where(enemy => !enemy.IsDead() && enemy.CombatFsm.Selector.IsEnemyOfThePlayer
                && enemy.CombatFsm.currentStateName != "Handled" && enemy.CombatFsm.currentStateName != "Spawning").Take(most))
            {
                enemy.CombatFsm.Selector.HitReceiver.Hit(HitDescriptor.HugeDamage(AttackRegistry.GenerateAttackId("Test"), 1, Player));
            }
        }

        [Fact]
        public void RastRidesTheElevatorUpFightsWhatTheLiftsBringAndRisesToTheOffice()
        {
            Begin("BlackWarriorsBuilding");
            // The scene places Rast at (67.9, 22): the elevator takes him from below the screen up there.
            var lowest = Player.position.y;
            for (int i = 0; i < 90; i++)
            {
                EngineLoop.Frame();
                lowest = Mathf.Min(lowest, Player.position.y);
            }
            Assert.Equal("Elevator", Player.parent.name);
            Assert.True(lowest < 0f);
            Assert.Equal(new Vector3(67.9f, 22f), Player.position);
            var brought = 0;
            for (int i = 0; i < 40 && Scene == "BlackWarriorsBuilding"; i++)
            {
                brought = Brought;
                Kill();
                EngineLoop.Seconds(1f);
            }
            Assert.Equal("BlackWarriorsOffice", Scene);
            Assert.Equal(6, brought);
            Assert.Equal(450, StoryStepManager.GetStoryStep("main").step);
            NoErrors();
        }

        [Fact]
        public void ThreeComeUpAtFirstAndMoreAtOnceAsTheShareDefeatedGrows()
        {
            Begin("BlackWarriorsBuilding");
            EngineLoop.Seconds(10f);
            Assert.Equal(3, Brought);
            // Two of six down (a third): four at once, so the one left is joined by three more.
            Kill(2);
            EngineLoop.Seconds(10f);
            Assert.Equal(6, Brought);
            NoErrors();
        }
    }
}
