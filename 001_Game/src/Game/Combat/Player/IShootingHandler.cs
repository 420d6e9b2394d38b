namespace Game.Combat.Player
{
    /// <summary>
    /// Told when the shot animation is over.
    /// </summary>
    public interface IShootingHandler
    {
        void OnShotAnimationDone();
    }
}
