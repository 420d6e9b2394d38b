/*
 * Receives loading progress values and, once loading finishes, a SceneActivator.
 */
namespace CYVANO.FancyCameraTransitions.Transitions.LoadSceneAsyncComponents
{
    public interface IProgressHandler
    {
        void OnProgress(float progress);
        void OnProgressFinished(SceneActivator activator);
    }
}
