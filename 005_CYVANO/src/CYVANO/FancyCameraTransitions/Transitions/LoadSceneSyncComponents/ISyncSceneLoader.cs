/*
 * Contract for a synchronous scene loader that loads by scene name or by build index, each with a
 * LoadSceneMode, and passes a Camera to MakeCameraDontDestroyable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYVANO.FancyCameraTransitions.Transitions.LoadSceneSyncComponents
{
    public interface ISyncSceneLoader
    {
        void LoadSceneByName(string sceneName, LoadSceneMode loadMode);
        void LoadSceneByBuildIndex(int buildIndex, LoadSceneMode loadMode);
        void MakeCameraDontDestroyable(Camera camera);
    }
}
