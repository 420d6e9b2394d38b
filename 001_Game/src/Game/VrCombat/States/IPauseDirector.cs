/*
 * Pauses and resumes the game, opens scene selection, exits, and reports whether the game is
 * paused.
 */
namespace Game.VrCombat.States
{
    public interface IPauseDirector
    {
        void Pause();

        void Resume();

        void SelectScene();

        void ExitGame();

        bool IsPaused { get; }
    }
}
