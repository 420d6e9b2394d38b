/*
 * Event payload for a thrown grabbed NPC: the NPC and its selector are set first, and Damage is
 * filled in separately by UpdateGrabThrownProperties.
 */
using NonPlayableCharacters;

namespace Game.Events
{
    public class NpcGrabThrown
    {
        public NpcFSM Npc { get; private set; }
        public Combat.Selector NpcSelector { get; private set; }
        public int Damage { get; private set; }

        internal void SetProperties(NpcFSM npc, Combat.Selector npcSelector)
        {
            Npc = npc;
            NpcSelector = npcSelector;
        }

        public void UpdateGrabThrownProperties(int damage)
        {
            Damage = damage;
        }
    }
}
