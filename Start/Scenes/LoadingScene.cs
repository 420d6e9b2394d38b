using Start.Cyvano;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The camera transitions' loading scene: LoadingSceneController counts LoadingText up to
    /// 100 %, then dissolves over TransitionCamera into DestinationScene.
    /// </summary>
    public static class LoadingScene
    {
        public static void Register()
        {
            CyvanoDemo.RegisterManager();
            EngineLoop.AddScene("LoadingScene", () =>
            {
                CyvanoDemo.Log();
                CyvanoDemo.MainCamera();
                new GameObject("TransitionCamera").AddComponent<Camera>();
                var controller = new GameObject("LoadingSceneController").AddComponent<LoadingSceneController>();
                controller.loadingText = new GameObject("LoadingText").AddComponent<TextMesh>();
            });
        }
    }
}
