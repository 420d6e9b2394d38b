namespace Game.Combat.Common.States
{
    /// <summary>
    /// Told by an attack state whether its attack hit something when it ends.
    /// </summary>
    public interface IHitHandler
    {
        void OnAttackWithHit();

        void OnAttackWithoutHit();
    }
}
