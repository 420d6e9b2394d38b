namespace Game.Combat.Common.Scripts
{
    /// <summary>
    /// Decides how a fighter reacts to a hit it receives; each attack id counts once.
    /// </summary>
    public interface IHitHandler
    {
        HitResult OnHit(HitDescriptor hit);

        void OnGrabThrown();

        bool HitWouldAffect(ref HitDescriptor hit);

        void RegisterAttack(HitDescriptor hit);

        bool IsAttackInRegistry(HitDescriptor hit);
    }
}
