using ElreZo.StateMachine;

namespace Game.Combat.Common.Scripts.States
{
    /// <summary>
    /// An outside handler that drives a Managed state through its enter, update and exit.
    /// </summary>
    public interface IHandler
    {
        void OnEnter(State state);

        void OnUpdate(State state);

        void OnExit(State state);
    }
}
