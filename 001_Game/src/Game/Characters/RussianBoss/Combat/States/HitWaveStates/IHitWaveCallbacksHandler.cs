namespace Game.Characters.RussianBoss.Combat.States.HitWaveStates
{
    /// <summary>
    /// Told by a moving wave when it hits the player and when it has left the screen.
    /// </summary>
    public interface IHitWaveCallbacksHandler
    {
        void OnHit();
        void OnWavePassedScreen();
    }
}
