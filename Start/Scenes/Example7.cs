using Start.Cyvano;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The camera transitions' seventh demo: a distortion whose progress is set by hand each frame
    /// from Example7's progress field. The inspector slider that would move it is played by the
    /// scene: it rises from 0 to 1 over 4 s.
    /// </summary>
    public static class Example7
    {
        public static void Register()
        {
            CyvanoDemo.RegisterManager();
            EngineLoop.AddScene("Example7", () =>
            {
                CyvanoDemo.MainCamera();
                var demo = new GameObject("Example7").AddComponent<FancyCameraTransitions_Demo.Example7>();
                CyvanoDemo.Log().everyFrame = () => demo.progress = Mathf.Clamp01(Time.timeSinceLevelLoad / 4f);
            });
        }
    }
}
