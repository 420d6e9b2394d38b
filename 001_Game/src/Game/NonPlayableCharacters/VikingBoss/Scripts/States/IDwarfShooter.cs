/*
 * Lets a dwarf start crying, and exposes a RecoverPoint along with a callback for reaching it.
 */
using UnityEngine;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.States
{
    public interface IDwarfShooter
    {
        void OnStartCrying();

        Vector3 RecoverPoint { get; }

        void OnRecoverPointReached();
    }
}
