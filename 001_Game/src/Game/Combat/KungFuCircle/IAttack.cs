namespace Game.Combat.KungFuCircle
{
    /// <summary>
    /// An attack that an attacker of a circle asks to make; the stage grants it when it is valid and
    /// its weight fits in the target's free attack points.
    /// </summary>
    public interface IAttack
    {
        bool Valid { get; }

        int Weight { get; }

        void Execute();
    }
}
