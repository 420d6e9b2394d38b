namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    /// <summary>
    /// A level's listener on one corridor block, told when the block starts to prepare and to fight.
    /// </summary>
    public interface ICorridorBlockListener
    {
        void OnStartPrepare();

        void OnStartFight();
    }
}
