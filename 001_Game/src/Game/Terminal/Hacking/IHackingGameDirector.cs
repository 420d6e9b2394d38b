/*
 * Receives the hacking game's flow events: intro animation done, tutorial viewed, antivirus reset
 * done, and a cancel request followed by its approval or denial.
 */
namespace Game.Terminal.Hacking
{
    public interface IHackingGameDirector
    {
        void OnInitialAnimationCompleted();

        void OnTutorialViewed();

        void OnAntivirusResetDone();
        
        void OnCancelGameRequest();

        void OnCancelGameRequestApproved();

        void OnCancelGameRequestDenied();
    }
}
