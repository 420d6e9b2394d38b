/*
 * Plays one sound when started and reports completion at once, so the flow moves past it on its
 * first check. An empty soundKey logs an error with the object's name and plays nothing. Prepare,
 * PerformUpdate and OnFinished do nothing.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Services.Audio;
using UnityEngine;

namespace Assets.Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class PlaySoundWave : CorridorWave
    {
        public string soundKey = string.Empty;

        public override void Prepare()
        {
        }

        public override void StartWave()
        {
            if (soundKey == string.Empty)
            {
                Debug.LogError("PlaySoundWave without soundKey " + name);
                return;
            }

            AudioService.PlaySound(soundKey);
        }

        public override void PerformUpdate()
        {
        }

        public override bool IsCompleted()
        {
            return true;
        }

        public override void OnFinished()
        {
        }
    }
}
