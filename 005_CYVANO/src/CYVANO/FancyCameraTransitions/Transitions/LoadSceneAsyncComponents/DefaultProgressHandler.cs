/*
 * Adapts two optional delegates to IProgressHandler: progress values and the finished notification
 * with its SceneActivator are forwarded to them, and a null delegate makes the matching call do
 * nothing.
 */
using System;

namespace CYVANO.FancyCameraTransitions.Transitions.LoadSceneAsyncComponents
{
    /// <inheritdoc />
    internal struct DefaultProgressHandler : IProgressHandler
    {
        public Action<float> _onProgressCallback;
        public Action<SceneActivator> _onProgressFinishedCallback;

        public DefaultProgressHandler(Action<float> onProgress, Action<SceneActivator> onProgressFinished)
        {
            _onProgressCallback = onProgress;
            _onProgressFinishedCallback = onProgressFinished;
        }
        
        /// <inheritdoc />
        public void OnProgress(float progress)
        {
            _onProgressCallback?.Invoke(progress);
        }

        /// <inheritdoc />
        public void OnProgressFinished(SceneActivator activator)
        {
            // The activator is a struct holding the loader reference, so the callback receives a
            // copy that still reaches the same loader.
            _onProgressFinishedCallback?.Invoke(activator);
        }
    }
}
