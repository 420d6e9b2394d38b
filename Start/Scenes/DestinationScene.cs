using Start.Cyvano;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>The scene that Example4 and the loading scene load: its main camera.</summary>
    public static class DestinationScene
    {
        public static void Register()
        {
            EngineLoop.AddScene("DestinationScene", () => CyvanoDemo.MainCamera());
        }
    }
}
