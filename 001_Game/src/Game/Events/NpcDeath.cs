/*
 * Event payload carrying the NPC that died, set through an internal setter.
 */
using NonPlayableCharacters;

namespace Game.Events
{
    public class NpcDeath
    {
        public NpcFSM Npc { get; private set; }

        internal void SetProperties(NpcFSM npc)
        {
            Npc = npc;
        }
    }
}
