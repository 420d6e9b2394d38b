/*
 * Wraps Unity's asynchronous scene loading: a constructor records either a scene name or a build
 * index with the load mode and activation flag, and one of the two load methods then starts the
 * operation. Once started, the stored AsyncOperation backs IsRunning, IsFinished and Progress, and
 * ActivateScene releases a load begun with activation held back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYVANO.FancyCameraTransitions.Transitions.LoadSceneAsyncComponents
{
    /// <inheritdoc />
    public class AsyncSceneLoader : IAsyncSceneLoader
    {
        /// <summary>
        /// Null until one of the load methods runs; IsFinished and ActivateScene read it directly,
        /// so they need a load to have started first.
        /// </summary>
        private AsyncOperation _asyncOperation;
        private readonly bool _allowSceneActivation;

        /// <inheritdoc />
        public string SceneName { get; set; }

        /// <inheritdoc />
        public LoadSceneMode LoadSceneMode { get; set; }

        /// <inheritdoc />
        public int BuildIndex { get; set; }

        /// <summary>
        /// Only the name is set, so BuildIndex keeps its default 0 and LoadSceneAsyncByBuildIndex
        /// after this constructor would load index 0.
        /// </summary>
        public AsyncSceneLoader(string sceneName, LoadSceneMode loadMode, bool allowSceneActivation)
        {
            SceneName = sceneName;
            LoadSceneMode = loadMode;
            _allowSceneActivation = allowSceneActivation;
        }

        /// <summary>
        /// Only the index is set here; SceneName stays null for this instance.
        /// </summary>
        public AsyncSceneLoader(int buildIndex, LoadSceneMode loadMode, bool allowSceneActivation)
        {
            BuildIndex = buildIndex;
            LoadSceneMode = loadMode;
            _allowSceneActivation = allowSceneActivation;
        }

        /// <inheritdoc />
        public void LoadSceneAsyncByName()
        {
            _asyncOperation = SceneManager.LoadSceneAsync(SceneName, LoadSceneMode);
            _asyncOperation.allowSceneActivation = _allowSceneActivation;
        }

        /// <inheritdoc />
        public void LoadSceneAsyncByBuildIndex()
        {
            _asyncOperation = SceneManager.LoadSceneAsync(BuildIndex, LoadSceneMode);
            _asyncOperation.allowSceneActivation = _allowSceneActivation;
        }

        /// <inheritdoc />
        public void MakeCameraDontDestroyable(Camera camera)
        {
            Object.DontDestroyOnLoad(camera.gameObject);
        }

        /// <inheritdoc />
        public void ActivateScene()
        {
            _asyncOperation.allowSceneActivation = true;
        }

        /// <inheritdoc />
        public bool AutoEnableScene
        {
            get { return _allowSceneActivation; }
        }

        /// <inheritdoc />
        public bool IsRunning
        {
            get { return _asyncOperation != null; }
        }

        /// <inheritdoc />
        public bool IsFinished => _asyncOperation.isDone;

        /// <inheritdoc />
        public float Progress
        {
            get
            {              
                // Before any load starts, progress reads as 0 rather than touching the null
                // operation.
                if (IsRunning) return _asyncOperation.progress;
                return 0;
            }
        }
    }
}
