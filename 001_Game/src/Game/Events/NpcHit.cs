/*
 * Event payload describing a hit on an NPC. SetProperties sets the NPC. UpdateHitProperties sets
 * the selector and copies damage, strength, type and subtype from a HitDescriptor.
 */
using Game.Combat;
using NonPlayableCharacters;
using Selector = Game.Combat.Selector;

namespace Game.Events
{
    public class NpcHit
    {
        public NpcFSM Npc { get; private set; }
        public Selector NpcSelector { get; private set; }
        public int Damage { get; private set; }
        public HitDescriptor.Type type { get; private set; }
        public bool IsStrong { get; private set; }
        public HitDescriptor.SubType subType { get; private set; }

        internal void SetProperties(NpcFSM npc)
        {
            Npc = npc;
        }

        /// <summary>
        /// The descriptor's fields are copied into this event, so later changes to that descriptor
        /// do not alter it.
        /// </summary>
        public void UpdateHitProperties(Selector npcSelector, HitDescriptor hit)
        {
            NpcSelector = npcSelector;
            Damage = hit.damage;
            IsStrong = hit.isStrong;
            type = hit.type;
            subType = hit.subType;
        }
    }
}
