namespace Game.Characters.RussianBoss.Combat.States
{
    /// <summary>
    /// The hit-wave machine, told by its child states when the boss is centred and when the
    /// waves are done.
    /// </summary>
    public interface IHitWaveListener
    {
        void OnCenteredPositionReached();
        void WaveDone(bool hitSuccessfully);
    }
}
