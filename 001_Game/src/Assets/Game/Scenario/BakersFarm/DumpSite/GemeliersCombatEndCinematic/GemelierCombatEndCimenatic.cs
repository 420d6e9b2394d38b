/*
 * A corridor wave that plays the crane explosion and counts as completed only when that animation
 * ends. StartWave starts the explosion, and the callback sets the completion flag, re-enables
 * combat input and hides the life bars under the grandparent's "UI" object. Prepare, PerformUpdate
 * and OnFinished do nothing.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Common.UI;
using Services.Audio;
using UnityEngine;
using Assets.Game.Scenario.BakersFarm.DumpSite.Crane;
using Game.Scripts.Components.SpriteAnimations;
using Game.Combat;
using Services.Input;

namespace Assets.Game.Scenario.BakersFarm.DumpSite.GemeliersCombatEndCinematic
{
    public class GemelierCombatEndCimenatic: CorridorWave
    {
        public GemeliersCrane crane;

        private bool _animationCompleted;

        public override void Prepare()
        {
        }

        public override void StartWave()
        {
            // crane must be assigned. IsCompleted stays false until this callback runs.
            crane.Explode(() =>
            {
                _animationCompleted = true;
                InputService.HandlerForCombat.Enable();
                // The "UI" object is looked up two levels up from this wave, the same place the
                // combat wave reads its life bars from.
                CharacterLifeBar.From(transform.parent.parent.Find("UI"), CharacterLifeBar.AnimationType.FromTop).Hide(true);
            });
        }

        public override void PerformUpdate()
        {
        }

        public override bool IsCompleted()
        {
            return _animationCompleted;
        }

        public override void OnFinished()
        {
        }
    }
}
