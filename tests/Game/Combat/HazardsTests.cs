/*
 * Places a single hazard at the origin, where the player stands, and checks its effect through
 * life, combat state and position. The second test calls Begin once per hazard and checks each one
 * right after its own setup.
 */
using Start.Prefabs;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The hazards: the environment trap and its saw, electro ground, mud and conveyor belt (the poison: RulesTests).</summary>
    public class HazardsTests
    {
        [Fact]
        public void TheTrapsBeamElectrocutesAndItsSawFallsOnThePlayer()
        {
            Begin(() => CombatElements.Trap(new Vector3(0f, 0f), 3f));
            EngineLoop.Seconds(0.2f);
            Assert.Equal("HurtElectrocuted", Machine.currentStateName);
            // The beam costs 2 at once and puts the player into HurtElectrocuted.
            Assert.Equal(98, Player.Character.GetCurrentLife());
            EngineLoop.Seconds(2.3f);
            // Moves the player back under the trap before the saw falls. The drop from 98 to 96
            // shows the saw costs another 2.
            Player.transform.position = Vector3.zero;
            EngineLoop.Seconds(1.5f);
            Assert.True(GameObject.Find("Saw(Clone)"));
            Assert.Equal(96, Player.Character.GetCurrentLife());
            NoErrors();
        }

        [Fact]
        public void ElectroGroundMudAndBeltAffectTheFeetOnThem()
        {
            Begin(() => CombatElements.ElectroGround(new Vector3(0f, 0f), new Vector2(2f, 1f)));
            EngineLoop.Seconds(0.2f);
            // Standing on electro ground costs 6 within 0.2 s: 100 → 94.
            Assert.Equal(94, Player.Character.GetCurrentLife());
            Assert.Equal("HurtElectrocuted", Machine.currentStateName);

            Begin(() => CombatElements.SlowArea(new Vector3(0f, 0f), new Vector2(4f, 1f)));
            Hold(KeyCode.D, 0.2f);
            // xUnit rounds both values to one decimal, so after 0.2 s of walking through mud x
            // must come out at about 0.5.
            Assert.Equal(0.5f, Player.transform.position.x, 1);

            Begin(() => CombatElements.ConveyorBelt(new Vector3(0f, 0f), new Vector2(4f, 1f)));
            EngineLoop.Seconds(0.5f);
            // No key is held, so only the belt can have carried the player to the right past 0.5.
            Assert.True(Player.transform.position.x > 0.5f);
            NoErrors();
        }
    }
}
