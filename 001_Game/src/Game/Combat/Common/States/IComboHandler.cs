using ElreZo.StateMachine;

namespace Game.Combat.Common.States
{
    /// <summary>
    /// Runs the attacks a combo hands it and hears when the combo ends.
    /// </summary>
    public interface IComboHandler
    {
        void SetAttack(State attackState);

        void OnFinished(bool success);
    }
}
