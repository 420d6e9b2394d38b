/*
 * Corridor block that tells the director the next block is reached as soon as its preparation
 * starts, without waiting for the player.
 */
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class TransitionCorridorBlock : CorridorBlock
    {
#region Corridor Block

        public override void StartPrepare()
        {
            base.StartPrepare();

            director.OnReachedNextBlock(this);
        }

#endregion
    }
}
