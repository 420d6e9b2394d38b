/*
 * Contract for an asynchronous scene loader. Its load methods take no arguments, and the target
 * scene and mode are held as properties. IsRunning, IsFinished and Progress report the load's
 * state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYVANO.FancyCameraTransitions.Transitions.LoadSceneAsyncComponents
{
    public interface IAsyncSceneLoader
    {
        void LoadSceneAsyncByName();
        void LoadSceneAsyncByBuildIndex();
        void MakeCameraDontDestroyable(Camera camera);
        void ActivateScene();
        
        int BuildIndex { get; set; }
        string SceneName { get; set; }
        LoadSceneMode LoadSceneMode { get; set; }
        bool AutoEnableScene { get; }
        
        bool IsRunning { get; }
        bool IsFinished { get; }
        float Progress { get; }
    }
}
