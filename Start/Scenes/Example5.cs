/*
 * Registers the fifth camera-transition demo: its scene makes the main camera, a canvas with a
 * Text child and the demo component, and hands the demo that Text and a new 256 by 256 texture
 * named "Triangles".
 */
using Start.Cyvano;
using UnityEngine;
using UnityEngine.UI;

namespace Start.Scenes
{
    /// <summary>The camera transitions' fifth demo: a custom masked transition, played for 5 s after 1 s.</summary>
    public static class Example5
    {
        public static void Register()
        {
            CyvanoDemo.RegisterManager();
            EngineLoop.AddScene("Example5", () =>
            {
                CyvanoDemo.Log();
                // The camera is made for its side effects only; the demo is not given it.
                CyvanoDemo.MainCamera();
                var canvas = new GameObject("Canvas");
                var text = new GameObject("Text");
                text.transform.SetParent(canvas.transform);
                var demo = new GameObject("Example5").AddComponent<FancyCameraTransitions_Demo.Example5>();
                demo.text = text.AddComponent<Text>();
                demo.myTexture = new Texture2D(256, 256) { name = "Triangles" };
            });
        }
    }
}
