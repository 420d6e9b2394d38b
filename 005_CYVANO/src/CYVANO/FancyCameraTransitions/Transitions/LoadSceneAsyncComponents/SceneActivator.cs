/*
 * Gives callers a narrow handle whose only action is telling the wrapped scene loader to activate
 * the scene it has loaded.
 */
namespace CYVANO.FancyCameraTransitions.Transitions.LoadSceneAsyncComponents
{
    public struct SceneActivator
    {
        private readonly IAsyncSceneLoader _asyncSceneLoader;


        internal SceneActivator(IAsyncSceneLoader asyncSceneLoader)
        {
            _asyncSceneLoader = asyncSceneLoader;
        }

        public void ActivateScene()
        {
            _asyncSceneLoader.ActivateScene();
        }
    }
}
