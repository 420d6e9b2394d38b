namespace Game.Characters.RussianBoss.Combat.States
{
    /// <summary>
    /// The melee-attack machine, told by its child states when the target is reached and when
    /// the attack ends.
    /// </summary>
    public interface IMeleeAttackDirector
    {
        void OnReachedTarget();
        void OnAttackDone(bool success);
    }
}
