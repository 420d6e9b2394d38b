using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>Grabbing an enemy, hitting it while held and throwing it.</summary>
    public class GrabTests
    {
        [Fact]
        public void GrabKneeAndThrowTheEnemy()
        {
            NonPlayableCharacters.NpcFSM enemy = null;
            Begin(() => enemy = Enemy(new Vector3(1.5f, 0f)));
            Passive(enemy);
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.3f);
            Assert.Equal("Grabbing", Melee);
            Assert.Equal("Grabbed", enemy.CombatFsm.currentStateName);
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.3f);
            Assert.Equal(10, enemy.GameCharacter.GetCurrentLife());
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.3f);
            Assert.Equal("Thrown", enemy.CombatFsm.currentStateName);
            Assert.Equal(8, enemy.GameCharacter.GetCurrentLife());
            EngineLoop.Seconds(0.5f);
            Assert.Equal("Idle", Melee);
            NoErrors();
        }
    }
}
