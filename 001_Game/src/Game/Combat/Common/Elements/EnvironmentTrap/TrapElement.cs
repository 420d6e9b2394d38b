/*
 * Contract that EnvironmentTrap drives: Toggle switches a part on or off, and Prepare shows its
 * warning.
 */
using UnityEngine;

namespace Game.Combat.Common.Elements.EnvironmentTrap
{
    public abstract class TrapElement : MonoBehaviour
    {
        public abstract void Toggle(bool status);
        public abstract void Prepare();
    }
}
