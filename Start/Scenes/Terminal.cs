using Game.Terminal.Scripts;
using Start.Prefabs.Terminal;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The terminal computer, which EffectOpenTerminal loads with a content's name: the screen
    /// camera, the story step manager its files' events set steps through, the terminal with
    /// the content index (its own content, when started directly, is the first of the index), and
    /// its pause menu, whose actions and events go to the terminal.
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
                var terminal = TerminalScreen.Build(index);
                terminal.content = index.contents[0];
                var paused = Prefabs.PauseMenu.Menu<TerminalOptionsMenuActions>(Prefabs.Quests.Index(), out var actions);
                actions.pausedState = paused;
                actions.terminal = terminal;
                paused.onPause.AddListener(terminal.OnPause);
                paused.onResume.AddListener(terminal.OnResume);
                terminal.pausedState = paused;
            });
        }
    }
}
