namespace Game.Characters.RussianBoss.Combat.States
{
    /// <summary>
    /// The death machine, told by its child state when the boss has exploded.
    /// </summary>
    public interface IDeathDirector
    {
        void OnExploded();
    }
}
