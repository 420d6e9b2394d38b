/*
 * Checks the tutorial droids and the ally 50N1 in staged fights built with the same helpers as the
 * enemy tests. Droid builds return a child object, so each test passes that object's parent to
 * Place. States are forced where a test needs a standing target. Hits go straight to the hit
 * receiver, and the assertions read the combat state, the life values and the NPC_DEAD events.
 */
using System.Collections.Generic;
using NonPlayableCharacters;
using NonPlayableCharacters.TutorialDroids;
using Start.Prefabs;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.EnemyTests;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The tutorial droids and the ally 50N1.</summary>
    public class AlliesAndDroidsTests
    {
        [Fact]
        public void TheFighterDroidAttacksThePlayer()
        {
            // Place needs the droid's root, which is the parent of the object Build returns.
            Place(() => TutorialDroid.Build("TutorialDroid", Vector3.zero, TutorialDroidFSM.Type.Fighter).transform.parent.gameObject, 5f);
            Assert.True(HurtsThePlayer(20f));
            NoErrors();
        }

        [Fact]
        public void ADroidIsHurtThenBlowsUp()
        {
            var droid = Place(() => TutorialDroid.Build("TutorialDroid", Vector3.zero).transform.parent.gameObject, 1.5f);
            var dead = new List<string>();
            // Records the key of every NPC_DEAD event, so that Assert.Single can check the killing
            // hit raises exactly one.
            Outriders.Events.EventQueue.instance.AddListener("NPC_DEAD", e => dead.Add(e.key));
            // Forced to Idle so that the punch lands on a standing droid.
            droid.CombatFsm.SetCurrentState("Idle");
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.2f);
            Assert.Equal("Hurt", droid.CombatFsm.currentStateName);
            // One punch leaves the droid at 8 life.
            Assert.Equal(8, droid.GameCharacter.GetCurrentLife());
            // A huge-damage hit kills at once. Dead is asserted without any wait, so the change
            // happens inside Hit.
            droid.CombatFsm.Selector.HitReceiver.Hit(global::Game.Combat.HitDescriptor.HugeDamage("Test", 1, Player.transform));
            Assert.Equal("Dead", droid.CombatFsm.currentStateName);
            Assert.Single(dead);
            NoErrors();
        }

        [Fact]
        public void ADroidIsGrabbedAndThrownToTheGround()
        {
            var droid = Place(() => TutorialDroid.Build("TutorialDroid", Vector3.zero).transform.parent.gameObject, 1.5f);
            droid.CombatFsm.SetCurrentState("Idle");
            // The first H grabs and the second throws. The droid then lies InGround 2 s later, and
            // life below its maximum shows the throw did damage.
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.3f);
            Assert.Equal("Grabbed", droid.CombatFsm.currentStateName);
            GameStart.Tap(KeyCode.H);
            EngineLoop.Seconds(0.3f);
            Assert.Equal("Thrown", droid.CombatFsm.currentStateName);
            EngineLoop.Seconds(2f);
            Assert.Equal("InGround", droid.CombatFsm.currentStateName);
            Assert.True(droid.GameCharacter.GetCurrentLife() < droid.GameCharacter.GetMaxLife());
            NoErrors();
        }

        [Fact]
        public void FiftyN1FightsTheEnemiesBesideThePlayerAndIsNeverHurt()
        {
            NpcFSM ally = null, bully = null;
            Begin(() =>
            {
                Spawner.Stage();
                // The ally is placed at x = -3 and the bully at x = 5, and -6 is passed as Begin's
                // second argument.
                ally = Start.Prefabs.Enemy.Place(Ally50N1.Build(Vector3.zero), new Vector3(-3f, 0f));
                bully = Start.Prefabs.Enemy.Place(Bully.Build(Vector3.zero), new Vector3(5f, 0f));
            }, -6f);
            var life = bully.GameCharacter.GetCurrentLife();
            // Waits up to 300 × 0.1 s = 30 s for the bully to lose life.
            for (int i = 0; i < 300 && bully.GameCharacter.GetCurrentLife() == life; i++) EngineLoop.Seconds(0.1f);
            Assert.True(bully.GameCharacter.GetCurrentLife() < life);
            // A killing hit from the bully, yet after 0.5 s the ally's life still equals its
            // maximum.
            ally.CombatFsm.Selector.HitReceiver.Hit(global::Game.Combat.HitDescriptor.HugeDamage("Test", 1, bully.transform));
            EngineLoop.Seconds(0.5f);
            Assert.Equal(ally.GameCharacter.GetMaxLife(), ally.GameCharacter.GetCurrentLife());
            NoErrors();
        }
    }
}
