using Start.Cyvano;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>The camera transitions' sixth demo: a framed (sprite sheet) transition after 1 s.</summary>
    public static class Example6
    {
        public static void Register()
        {
            CyvanoDemo.RegisterManager();
            EngineLoop.AddScene("Example6", () =>
            {
                CyvanoDemo.Log();
                CyvanoDemo.MainCamera();
                var demo = new GameObject("Example6").AddComponent<global::Example6>();
                demo.framedTexture = new Texture2D(400, 300) { name = "FramedTexture" };
            });
        }
    }
}
