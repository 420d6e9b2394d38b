using Start.Cyvano;
using UnityEngine;
using UnityEngine.UI;

namespace Start.Scenes
{
    /// <summary>The camera transitions' second demo: a sequence of flashes, a dissolve and a distortion, then Canvas/FinishText.</summary>
    public static class Example2
    {
        public static void Register()
        {
            CyvanoDemo.RegisterManager();
            EngineLoop.AddScene("Example2", () =>
            {
                CyvanoDemo.Log();
                CyvanoDemo.MainCamera();
                var canvas = new GameObject("Canvas");
                var finish = new GameObject("FinishText");
                finish.transform.SetParent(canvas.transform);
                finish.AddComponent<Text>();
                new GameObject("Example2").AddComponent<FancyCameraTransitions_Demo.Example2>();
            });
        }
    }
}
