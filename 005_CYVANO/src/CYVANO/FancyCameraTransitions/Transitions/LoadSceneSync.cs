/*
 * Loads a scene synchronously through an injected loader and completes the transition when a
 * scene-change notification names the requested scene by name or by build index.
 */
using CYVANO.FancyCameraTransitions.Transitions.LoadSceneSyncComponents;
using UnityEngine.SceneManagement;

namespace CYVANO.FancyCameraTransitions.Transitions
{
	public class LoadSceneSync : LoadSceneTransition
	{
		private readonly ISyncSceneLoader _sceneLoader;

		public LoadSceneSync(string sceneName, ISyncSceneLoader sceneLoader, LoadSceneMode loadMode = LoadSceneMode.Single) : base(sceneName, loadMode)
		{
			_sceneLoader = sceneLoader;
		}

		public LoadSceneSync(int buildIndex, ISyncSceneLoader sceneLoader, LoadSceneMode loadMode = LoadSceneMode.Single) : base(buildIndex, loadMode)
		{
			_sceneLoader = sceneLoader;
		}

		internal override void OnSceneChanged(string newScene, int buildIndex, LoadSceneMode mode)
		{
			// A match on either key completes the transition; the base class resets the key that
			// was not chosen to a placeholder.
			if (newScene.Equals(sceneName) || this.buildIndex == buildIndex) ExecuteOnComplete();
		}

		protected override void LoadSceneByName()
		{
			// Single mode replaces the loaded scenes, so the camera is kept alive before loading.
			if (loadMode == LoadSceneMode.Single) _sceneLoader.MakeCameraDontDestroyable(Camera);
			_sceneLoader.LoadSceneByName(sceneName, loadMode);
		}

		protected override void LoadSceneByBuildIndex()
		{
			if (loadMode == LoadSceneMode.Single) _sceneLoader.MakeCameraDontDestroyable(Camera);
			_sceneLoader.LoadSceneByBuildIndex(buildIndex, loadMode);
		}
	}
}
