/*
 * Lets a boxer handle a hit, given the original hit handler, and return a HitResult.
 */
using Game.Combat;
using Game.Combat.Common.Scripts;

namespace Game.NonPlayableCharacters.IP_Boxer.Scripts
{
    public interface IBoxerHitHandler
    {
        HitResult OnHit(HitDescriptor hitDescriptor, IHitHandler originalHitHandler);
    }
}
