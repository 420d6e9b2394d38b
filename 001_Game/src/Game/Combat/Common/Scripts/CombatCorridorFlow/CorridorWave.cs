/*
 * One step of a block's fight: the block calls Prepare, then StartWave, then PerformUpdate until
 * IsCompleted holds, then OnFinished. The block's Awake sets the parent.
 */
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public abstract class CorridorWave : MonoBehaviour
    {
        protected CorridorBlock _parentBlock;

        public abstract void Prepare();
        public abstract void StartWave();
        public abstract void PerformUpdate();
        public abstract bool IsCompleted();
        public abstract void OnFinished();

        public void SetParentBlock(CorridorBlock block)
        {
            _parentBlock = block;
        }
    }
}
