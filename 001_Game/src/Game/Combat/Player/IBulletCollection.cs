namespace Game.Combat.Player
{
    /// <summary>
    /// The bullets the player carries for the gun.
    /// </summary>
    public interface IBulletCollection
    {
        bool IsOneAvailable { get; }

        int Remaining { get; }

        void UseOne();

        void SetTotal(int totalCount);
    }
}
