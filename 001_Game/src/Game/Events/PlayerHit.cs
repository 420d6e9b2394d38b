/*
 * Event payload for a hit taken by the player. SetProperties copies the selector and the
 * HitDescriptor's damage, strength, type and subtype into properties that are publicly read-only.
 */
using Game.Combat;

namespace Game.Events
{
    public class PlayerHit
    {
        public Selector playerSelector { get;  private set; }
        public int Damage { get;  private set; }
        public bool IsStrong { get; private set; }
        public HitDescriptor.Type type { get; private set; }
        public HitDescriptor.SubType subType { get; private set; }

        public void SetProperties(Selector selector, HitDescriptor hit)
        {
            playerSelector = selector;
            Damage = hit.damage;
            IsStrong = hit.isStrong;
            type = hit.type;
            subType = hit.subType;
        }
    }
}
