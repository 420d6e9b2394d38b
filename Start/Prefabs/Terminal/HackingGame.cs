using Game.Terminal.Hacking;
using Game.Terminal.Hacking.GameStates;
using Game.Terminal.Scripts.States.FilesApp;
using UnityEngine;
using static Start.Scenes.Logo;
using HackingMachine = Game.Terminal.Hacking.Game;

namespace Start.Prefabs.Terminal
{
    /// <summary>
    /// The hacking game as a terminal state: a ViewingHackingGame whose "HackingGame" machine holds
    /// the game's content (the grid and the node it copies, the time bar, the how-to-play text,
    /// the reset label, the exit dialog) and its states: the tutorial, preparing and animating the
    /// grid, playing, the reset when the time runs out, and the exit dialog.
    /// </summary>
    public static class HackingGame
    {
        public static ViewingHackingGame Build(GameObject states, string name)
        {
            var viewing = Child(states, name);
            var game = Child(Child(viewing, "States"), "HackingGame");
            var content = Child(game, "Content");
            Child(content, "Grid");
            var node = Child(content, "ExampleNode");
            Child(node, "Sprite").AddComponent<SpriteRenderer>();
            node.AddComponent<Node>();
            var time = Child(content, "Time");
            Child(Child(time, "Antivirus"), "Blocks").AddComponent<SpriteRenderer>();
            time.AddComponent<TimeUI>();
            TerminalScreen.Label(content, "HowToPlay", "hack_how_to_play");
            TerminalScreen.Text(Child(content, "ResetLabel"), "Label");
            var dialog = Child(content, "ExitDialog");
            TerminalScreen.Label(dialog, "Question", "hack_exit_question");
            var options = Child(dialog, "Options");
            TerminalScreen.Label(options, "Yes", "hack_exit_yes");
            TerminalScreen.Label(options, "No", "hack_exit_no");
            Child(content, "Buttons");

            var gameStates = Child(game, "States");
            Child(gameStates, HackingMachine.States.SHOWING_TUTORIAL).AddComponent<ShowingTutorial>();
            Child(gameStates, HackingMachine.States.PREPARING_GRID).AddComponent<PreparingGrid>();
            Child(gameStates, HackingMachine.States.ANIMATING_GRID).AddComponent<AnimatingGrid>();
            Child(gameStates, HackingMachine.States.PLAYING).AddComponent<Playing>();
            Child(gameStates, HackingMachine.States.RESET_GAME).AddComponent<ResetGame>();
            Child(gameStates, HackingMachine.States.SHOWING_EXIT_DIALOG).AddComponent<ShowingExitDialog>();
            Gameplay.Nested<HackingMachine>(game);
            return Gameplay.Nested<ViewingHackingGame>(viewing);
        }
    }
}
