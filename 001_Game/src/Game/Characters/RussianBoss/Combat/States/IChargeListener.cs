namespace Game.Characters.RussianBoss.Combat.States
{
    /// <summary>
    /// The charge machine, told by its child states as each step of the charge ends.
    /// </summary>
    public interface IChargeListener
    {
        void AlignmentDone();
        void ChargePrepared();
        void DashDone(bool hitSuccessfully);
        void WaitAfterChargeDone();
    }
}
