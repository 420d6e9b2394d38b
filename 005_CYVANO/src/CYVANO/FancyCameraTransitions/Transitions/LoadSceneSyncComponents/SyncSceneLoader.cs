/*
 * Performs blocking scene loads through SceneManager.LoadScene, by name or by build index, and
 * marks a camera's GameObject with DontDestroyOnLoad so it is kept when scenes change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYVANO.FancyCameraTransitions.Transitions.LoadSceneSyncComponents
{
    /// <inheritdoc />
    public struct SyncSceneLoader : ISyncSceneLoader
    {
        /// <inheritdoc />
        public void LoadSceneByName(string sceneName, LoadSceneMode loadMode)
        {
            SceneManager.LoadScene(sceneName, loadMode);
        }

        /// <inheritdoc />
        public void LoadSceneByBuildIndex(int buildIndex, LoadSceneMode loadMode)
        {
            SceneManager.LoadScene(buildIndex, loadMode);
        }

        /// <inheritdoc />
        public void MakeCameraDontDestroyable(Camera camera)
        {
            Object.DontDestroyOnLoad(camera.gameObject);
        }
    }
}
