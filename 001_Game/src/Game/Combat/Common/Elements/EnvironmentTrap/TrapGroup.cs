/*
 * Inspector-serializable group of trap elements sharing one duration and one damage value.
 */
using System;

namespace Game.Combat.Common.Elements.EnvironmentTrap
{
    [Serializable]
    public class TrapGroup
    {
        public TrapElement[] elements;
        public int duration = 1;
        public int damage = 2;
    }
}
