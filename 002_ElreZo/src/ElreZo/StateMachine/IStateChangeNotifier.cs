/*
 * Hook that StateMachine calls after the old state has exited and before the new one is entered.
 */
namespace ElreZo.StateMachine
{
    public interface IStateChangeNotifier
    {
        /// <summary>
        /// currentState is an empty string when no state was current.
        /// </summary>
        void OnBeforeStateChange(string currentState, string newState);
    }
}
