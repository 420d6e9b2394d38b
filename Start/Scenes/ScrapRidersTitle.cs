using Start.Cyvano;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The demo's title: ScrapRidersTitleManager fades out after its wait (8 s, then a 1 s fade),
    /// starts the game from the "2_clay_bar_story" checkpoint, saves it and loads its scene.
    /// </summary>
    public static class ScrapRidersTitle
    {
        public static void Register()
        {
            EngineLoop.AddScene("ScrapRidersTitle", () =>
            {
                GameLog.Follow();
                CyvanoDemo.MainCamera();
                new GameObject("Title").AddComponent<ScrapRidersTitleManager>();
            });
        }
    }
}
