/*
 * Checks the combat scenery elements in small staged fights: breakables, the mine and the
 * exploitable deposit. Elements are placed beside the player through CombatElements. The tests act
 * through key taps or direct Hit calls and read the objects that appear, disappear or change. For
 * the deposit, a recording listener replaces the element's own listener, so the order and number
 * of its notifications can be compared as a string.
 */
using Game.Combat;
using Game.Combat.Common;
using Start.Prefabs;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>Breakables, the exploitable deposit and the explosive mine.</summary>
    public class ElementsTests
    {
        [Fact]
        public void PunchesBreakTheContainerWhichLeavesFoodAndKnockDownTheFence()
        {
            // The container is on the player's right at x = 1.8, and the fence is on his left at x
            // = -1.8.
            Begin(() =>
            {
                CombatElements.Container(new Vector3(1.8f, 0f));
                CombatElements.Fence(new Vector3(-1.8f, 0f));
            });
            // A punch to the right leaves a Can at once, and the Crate is gone 1.5 s later.
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.4f);
            Assert.True(GameObject.Find("Can(Clone)"));
            EngineLoop.Seconds(1.5f);
            Assert.False(GameObject.Find("Crate"));

            // A turns the player left before the punch. The fence loses its middle but keeps its
            // base.
            GameStart.Tap(KeyCode.A);
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.4f);
            var fence = GameObject.Find("Fence").transform;
            Assert.False(fence.Find("Middle").gameObject.activeSelf);
            Assert.True(fence.Find("Base").gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void TheMineBlowsUpPlaysItsExplosionHurtsThePlayerAndSetsOffTheDeposit()
        {
            Begin(() =>
            {
                // The mine counts down at x = 1.5, and after 3.1 s it is gone with its explosion
                // active and the player at 97 life. The deposit at x = 2.5 is gone 1 s later.
                CombatElements.Mine(new Vector3(1.5f, 0f), countingDown: true);
                CombatElements.Deposit(new Vector3(2.5f, 0f));
            });
            EngineLoop.Seconds(3.1f);
            Assert.False(GameObject.Find("Mine"));
            Assert.True(GameObject.Find("Explosion(Clone)").activeSelf);
            Assert.Equal(97, Player.Character.GetCurrentLife());
            EngineLoop.Seconds(1f);
            Assert.False(GameObject.Find("Deposit"));
            NoErrors();
        }

        [Fact]
        public void TheDepositHandlesEachAttackOnceAndOnlyAnExplosionCounts()
        {
            Begin(() => CombatElements.Deposit(new Vector3(2f, 0f)));
            var hurtBox = GameObject.Find("Deposit").GetComponentInChildren<HitReceiver>();
            // A recording listener replaces the element's own, so each notification can be
            // checked.
            var listener = new Listener();
            hurtBox.GetComponentInParent<global::Game.Combat.ExploitableElement.ExploitableElement>().explosionListener = listener;
            var punch = new HitDescriptor("punch", 2, 1, false, false, Player.transform, Vector2.one);
            Assert.False(hurtBox.Hit(punch).success);
            // The same punch twice gives one "not exploding" entry: a repeated attack is handled
            // once.
            Assert.False(hurtBox.Hit(punch).success);
            Assert.Equal("not exploding", listener.told);
            var blast = new HitDescriptor("blast", 2, 1, true, false, Player.transform, Vector2.one, HitDescriptor.Type.EXPLOSION);
            Assert.True(hurtBox.Hit(blast).success);
            // A second, different blast also fails once the deposit has exploded, and it adds
            // nothing to the record.
            Assert.False(hurtBox.Hit(new HitDescriptor("second blast", 2, 1, true, false, Player.transform, Vector2.one, HitDescriptor.Type.EXPLOSION)).success);
            Assert.Equal("not exploding, exploding", listener.told);
        }

        class Listener : global::Game.Combat.ExploitableElement.IExploitableElementListener
        {
            public string told;
            public void OnExplosion() => told += ", exploding";
            /// <summary>
            /// Only the first entry goes in without a separator. OnExplosion always adds ", " first
            /// and so expects an entry before it.
            /// </summary>
            public void OnHitNotCausingExplosion() => told += (told == null ? "" : ", ") + "not exploding";
        }
    }
}
