using Start.Cyvano;
using UnityEngine;
using UnityEngine.UI;

namespace Start.Scenes
{
    /// <summary>
    /// The camera transitions' first demo: every transition in turn, forward and backward, with
    /// its name shown on Canvas/TransitionName.
    /// </summary>
    public static class Example1
    {
        public static void Register()
        {
            CyvanoDemo.RegisterManager();
            EngineLoop.AddScene("Example1", () =>
            {
                CyvanoDemo.Log();
                CyvanoDemo.MainCamera();
                var canvas = new GameObject("Canvas");
                var name = new GameObject("TransitionName");
                name.transform.SetParent(canvas.transform);
                name.AddComponent<Text>();
                var demo = new GameObject("Example1").AddComponent<FancyCameraTransitions_Demo.Example1>();
                demo.framedTexture = new Texture2D(400, 300) { name = "FramedTexture" };
            });
        }
    }
}
