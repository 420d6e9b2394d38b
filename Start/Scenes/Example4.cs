using Start.Cyvano;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The camera transitions' fourth demo: vortex transitions on a TransitionCamera cover the
    /// switch from GameElements to LoadingComponents, then the load of DestinationScene, whose
    /// progress LoadingText shows, and its activation.
    /// </summary>
    public static class Example4
    {
        public static void Register()
        {
            CyvanoDemo.RegisterManager();
            EngineLoop.AddScene("Example4", () =>
            {
                CyvanoDemo.Log();
                CyvanoDemo.MainCamera();
                var transitionCamera = new GameObject("TransitionCamera").AddComponent<Camera>();
                new GameObject("GameElements");
                var loading = new GameObject("LoadingComponents");
                var text = new GameObject("LoadingText");
                text.AddComponent<TextMesh>();
                var bar = new GameObject("LoadingBar");
                foreach (var child in new[] { text, bar })
                {
                    child.transform.SetParent(loading.transform);
                    child.SetActive(false);
                }
                var demo = new GameObject("Example4").AddComponent<FancyCameraTransitions_Demo.Example4>();
                demo.transitionCamera = transitionCamera;
            });
        }
    }
}
