/*
 * Loads a scene asynchronously through an injected loader and reports progress to a progress
 * handler. Play, through the base class, starts the load. Each Tick then forwards filtered
 * progress and, once the load is done or ready, signals completion and gives the handler a
 * SceneActivator built on the same loader. The overridden scene properties write through to the
 * loader so both hold the same values.
 */
using System;
using CYVANO.FancyCameraTransitions.Transitions.LoadSceneAsyncComponents;
using UnityEngine.SceneManagement;

namespace CYVANO.FancyCameraTransitions.Transitions
{
	public class LoadSceneAsync : LoadSceneTransition
	{
		private readonly IAsyncSceneLoader _asyncSceneLoader;
		private readonly IProgressHandler _progressHandler;
		public override string sceneName
		{
			get => base.sceneName;
			set
			{
				base.sceneName = value;
				_asyncSceneLoader.SceneName = value;
			}
		}

		public override int buildIndex
		{
			get => base.buildIndex;
			set
			{
				base.buildIndex = value;
				_asyncSceneLoader.BuildIndex = value;
			}
		}

		public override LoadSceneMode loadMode
		{
			get => base.loadMode;
			set
			{
				base.loadMode = value;
				_asyncSceneLoader.LoadSceneMode = value;
			}
		}

		/// <summary>
		/// Starts far outside 0 to 1, so the first progress value always passes the 0.05 change
		/// filter.
		/// </summary>
		float _lastProgress = -99f;

		// by scene name
		protected internal LoadSceneAsync(string sceneName, IAsyncSceneLoader asyncSceneLoader, Action<float> OnProgress = null, Action<SceneActivator> onProgressFinished = null) : base(sceneName, asyncSceneLoader.LoadSceneMode)
		{
			// Loose callbacks are wrapped in a DefaultProgressHandler, so the rest of the class
			// only calls IProgressHandler; the base load mode comes from the loader.
			_progressHandler = new DefaultProgressHandler(OnProgress, onProgressFinished);
			_asyncSceneLoader = asyncSceneLoader;
		}

		// by build index
		protected internal LoadSceneAsync(int buildIndex, IAsyncSceneLoader asyncSceneLoader, Action<float> OnProgress = null, Action<SceneActivator> onProgressFinished = null) : base(buildIndex, asyncSceneLoader.LoadSceneMode)
		{
			_progressHandler = new DefaultProgressHandler(OnProgress, onProgressFinished);
			_asyncSceneLoader = asyncSceneLoader;
		}

		// by scene name
		protected internal LoadSceneAsync(string sceneName, IProgressHandler progressHandler, IAsyncSceneLoader asyncSceneLoader) : base(sceneName, asyncSceneLoader.LoadSceneMode)
		{
			_progressHandler = progressHandler;
			_asyncSceneLoader = asyncSceneLoader;
		}

		// by build index
		protected internal LoadSceneAsync(int buildIndex, IProgressHandler progressHandler, IAsyncSceneLoader asyncSceneLoader) : base(buildIndex, asyncSceneLoader.LoadSceneMode)
		{
			_progressHandler = progressHandler;
			_asyncSceneLoader = asyncSceneLoader;
		}

		internal override void Tick(float scaledDeltaTime)
		{
			// Does nothing until the loader reports that it is running.
			if (!_asyncSceneLoader.IsRunning) return;

			PerformOnProgressCallback(_asyncSceneLoader.Progress);

			// With automatic activation, finishing waits for IsFinished, and the handler gets the
			// activator before OnComplete runs.
			if (_asyncSceneLoader.AutoEnableScene)
			{
				if (!_asyncSceneLoader.IsFinished) return;
				PerformOnProgressFinishedCallback();
				ExecuteOnComplete();
			}
			else
			{
				// Without automatic activation, 0.9 counts as loaded and waiting: 1 is reported,
				// then OnComplete runs before the handler gets the activator, the reverse of the
				// order above.
				if (_asyncSceneLoader.Progress < 0.9f) return;
				PerformOnProgressCallback(1f);
				ExecuteOnComplete();
				PerformOnProgressFinishedCallback();
			}
		}

		private void PerformOnProgressCallback(float progress)
		{
			// Drops changes smaller than 0.05, so after 0.30 a value of 0.33 is skipped and 0.36
			// is reported.
			if (Math.Abs(progress - _lastProgress) < 0.05f) return;
			_lastProgress = progress;
			_progressHandler.OnProgress(progress);
		}

		private void PerformOnProgressFinishedCallback()
		{
			_progressHandler.OnProgressFinished(new SceneActivator(_asyncSceneLoader));
		}

		protected override void LoadSceneByName()
		{
			// Single mode unloads the current scenes, so the loader is first asked to keep the
			// transition camera alive.
			if (loadMode == LoadSceneMode.Single) _asyncSceneLoader.MakeCameraDontDestroyable(Camera);
			_asyncSceneLoader.LoadSceneAsyncByName();
		}

		protected override void LoadSceneByBuildIndex()
		{
			if (loadMode == LoadSceneMode.Single) _asyncSceneLoader.MakeCameraDontDestroyable(Camera);
			_asyncSceneLoader.LoadSceneAsyncByBuildIndex();
		}
	}
}
