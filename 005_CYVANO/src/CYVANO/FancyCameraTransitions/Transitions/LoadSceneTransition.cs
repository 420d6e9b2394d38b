/*
 * Base for transitions that load a scene instead of drawing an effect. It holds one scene key, a
 * name or a build index, plus the load mode. Play starts the load through the virtual hook that
 * matches the key, and subclasses call ExecuteOnComplete when their load finishes.
 */
using UnityEngine.SceneManagement;

namespace CYVANO.FancyCameraTransitions.Transitions
{
	public abstract class LoadSceneTransition : Transition
	{
		private LoadSceneMode _loadMode;
		/// <summary>
		/// True when the last key assigned was a name; it decides which load hook runs.
		/// </summary>
		private bool _byName;
		public virtual string sceneName
		{
			get => _sceneName;
			set => AssignSceneName(value);
		}
		public virtual int buildIndex
		{
			get => _buildIndex;
			set => AssignBuildIndex(value);
		}
		public virtual LoadSceneMode loadMode
		{
			get => _loadMode;
			set => AssignLoadSceneMode(value);
		}

		private const int NO_BUILD_INDEX = -99;
		private string _sceneName = string.Empty;
		private int _buildIndex = NO_BUILD_INDEX;

		/// <summary>
		/// No camera, colour or callback is passed to the base, and the key is stored through the
		/// private assign methods rather than the virtual setters.
		/// </summary>
		protected internal LoadSceneTransition(string sceneName, LoadSceneMode loadMode = LoadSceneMode.Single) : base(null, default, null)
		{
			AssignSceneName(sceneName);
			AssignLoadSceneMode(loadMode);
		}

		protected internal LoadSceneTransition(int buildIndex, LoadSceneMode loadMode = LoadSceneMode.Single) : base(null, default, null)
		{
			AssignBuildIndex(buildIndex);
			AssignLoadSceneMode(loadMode);
		}

		/// <summary>
		/// The duration is ignored; the load starts at once and the instance is returned for
		/// chaining.
		/// </summary>
		public override Transition Play(float duration = 1f)
		{
			PerformLoadScene();
			return this;
		}

		public override Transition Rewind()
		{
			// Make sure it doesn't perform anything when we rewind the transition
			return this;
		}

		protected void PerformLoadScene()
		{
			if (_byName)
				LoadSceneByName();
			else
				LoadSceneByBuildIndex();
		}

		protected void ExecuteOnComplete()
		{
			_onComplete.Invoke();
		}

		protected virtual void LoadSceneByName() { }
		protected virtual void LoadSceneByBuildIndex() { }

		/// <summary>
		/// Each key assignment clears the other key, so setting a name after an index switches the
		/// transition to loading by name.
		/// </summary>
		private void AssignSceneName(string newSceneName)
		{
			_byName = true;
			_buildIndex = NO_BUILD_INDEX;
			_sceneName = newSceneName;
		}

		private void AssignBuildIndex(int newBuildIndex)
		{
			_buildIndex = newBuildIndex;
			_sceneName = string.Empty;
			_byName = false;
		}

		private void AssignLoadSceneMode(LoadSceneMode newLoadMode)
		{
			_loadMode = newLoadMode;
		}
	}
}
