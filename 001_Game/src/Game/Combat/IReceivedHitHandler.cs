using Game.Combat.Grabbing;

namespace Game.Combat
{
    /// <summary>
    /// What a hit receiver hands its hits, grabs and throws to.
    /// </summary>
    public interface IReceivedHitHandler
    {
        HitResult OnHit(HitDescriptor hit);

        bool OnGrab(IGrabber grabber);

        void OnRelease();

        void OnGrabThrow(HitDescriptor thrown);
    }
}
