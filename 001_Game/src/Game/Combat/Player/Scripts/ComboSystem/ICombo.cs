/*
 * Contract for a combo: it exposes its Selector and animation triggers, regenerates its attack id,
 * and takes strong-hit and pause-on-hit updates.
 */
using System.Collections.Generic;
using Game.Combat.Player.AnimationTriggers;

namespace Game.Combat.Player.Scripts.ComboSystem
{
    public interface ICombo
    {
        void RegenerateAttackId();

        Selector Selector { get; }

        IEnumerable<AnimationTrigger> AnimationTriggers { get; }

        void UpdateStrongHitValue(bool value);

        void UpdatePauseOnHit(float value);
    }
}
