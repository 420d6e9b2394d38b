using Start.Prefabs.Terminal;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The terminal computer, which EffectOpenTerminal loads with a content's name: the screen
    /// camera, the story step manager its files' events set steps through, and the terminal with
    /// the content index (its own content, when started directly, is the first of the index).
    /// </summary>
    public static class Terminal
    {
        public static void Register()
        {
            EngineLoop.AddScene("Terminal", () =>
            {
                GameLog.Follow();
                new GameObject("StoryStepManager").AddComponent<StoryStepManager>().storyObjects = new StoryObject[0];
                var index = TerminalContents.Index();
                TerminalScreen.Build(index).content = index.contents[0];
            });
        }
    }
}
