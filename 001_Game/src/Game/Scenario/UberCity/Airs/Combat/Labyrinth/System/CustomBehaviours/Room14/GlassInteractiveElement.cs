/*
 * Glass element of room 14 that adds nothing of its own: Awake is empty and StartInteractWith only
 * calls the InteractiveElement version.
 */
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours.Room14
{
    public class GlassInteractiveElement : InteractiveElement
    {
        private void Awake()
        {
        }

        public override void StartInteractWith()
        {
            base.StartInteractWith();
        }
    }
}
