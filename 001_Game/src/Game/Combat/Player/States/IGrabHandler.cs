/*
 * Takes a grab hit and is told when the attack animation ends and when the throw ends.
 */
namespace Game.Combat.Player.States
{
    public interface IGrabHandler
    {
        void GrabHit(HitDescriptor hit);

        void OnAttackAnimationFinished();

        void OnThrownFinished();
    }
}
