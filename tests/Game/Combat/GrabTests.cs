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

        [Fact]
        public void GrabbedThePlayerMashesTheGrabKeyFree()
        {
            Begin();
            var grabber = new Grabber();
            Assert.True(Machine.OnGrab(grabber));
            EngineLoop.Frames(2);
            Assert.Equal("Grabbed", Machine.currentStateName);
            for (int i = 0; i < 9; i++) GameStart.Tap(KeyCode.H);
            Assert.Equal("Grabbed", Machine.currentStateName);
            GameStart.Tap(KeyCode.H);
            Assert.Equal("Released", Machine.currentStateName);
            Assert.Equal(1, grabber.asked);
            EngineLoop.Seconds(0.5f);
            Assert.Equal("Melee", Machine.currentStateName);
            Assert.Equal(1, grabber.forced);
            NoErrors();
        }

        /// <summary>A grabber that lets go when asked.</summary>
        class Grabber : global::Game.Combat.Grabbing.IGrabber
        {
            public int asked, forced;
            public Vector3 Position => Vector3.zero;
            public bool OnRequestedRelease() { asked++; return true; }
            public void OnRequestForceRelease() => forced++;
        }
    }
}
