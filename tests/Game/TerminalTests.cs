/*
 * Covers the terminal scene reached from RastRoom by walking into its sensor, using simulated keys
 * and fixed waits. Terminal, Shown and Saved look things up on each call: the current terminal,
 * the text of a TMP label under Terminal/States, and a terminal's save file read as text. The
 * tests search that text for JSON fragments. OpenTerminal builds on NewGame. Hack expects the
 * login screen, and OpenFile expects the main screen on its first icon, so the order of helper
 * calls in each test matters. The final test builds a 3 by 3 grid by hand and drives Movement
 * frame by frame with a recording listener.
 */
using System.Collections.Generic;
using Assets.Game.Terminal.Hacking;
using Game.Scene;
using Game.Terminal.Content.UberCity.AIRS.Labyrinth.Callbacks;
using Game.Terminal.Hacking;
using Outriders.Events;
using Services.Files;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Game.GameStart;
using TerminalMachine = Assets.Game.Terminal.Terminal;
using HackingGame = Game.Terminal.Hacking.Game;

namespace Tests.Game
{
    /// <summary>
    /// The terminal from RastRoom: opened by its sensor, the login and its hacking game, the email
    /// and files apps with their events and callbacks, closing, and its save on the next visit.
    /// </summary>
    public class TerminalTests
    {
        static TerminalMachine Terminal => Object.FindObjectOfType<TerminalMachine>();
        /// <summary>
        /// The path is relative to Terminal/States. For example,
        /// "EmailApp/Screen/EmailDetail/Content/Subject" reads the open email's subject label.
        /// </summary>
        static string Shown(string path) => GameObject.Find("Terminal/States/" + path).GetComponent<TMP_Text>().text;
        /// <summary>
        /// Each terminal has its own save file, named after its content.
        /// </summary>
        static string Saved(string terminal) => FileService.File.BinaryRead("Saves/Story/profile_1/TerminalSaveData/" + terminal + ".dat");

        static void Hold(KeyCode key, float seconds)
        {
            Input.Press(key);
            EngineLoop.Seconds(seconds);
            Input.Release(key);
            // Waits two frames after release, so the scene change the sensor triggers is awaited
            // by the caller, not here.
            EngineLoop.Frames(2);
        }

        /// <summary>New Game, then walks down and right (or left) into a terminal's sensor.</summary>
        static void OpenTerminal(KeyCode side = KeyCode.D)
        {
            NewGame();
            // Down for 1.3 s, then right for 0.6 s, reaches the RastRoomTerminal sensor. Going
            // left instead reaches the terminal used by the timed hacking test. The 2 s wait lets
            // the Terminal scene load.
            Hold(KeyCode.S, 1.3f);
            Hold(side, 0.6f);
            EngineLoop.Seconds(2f);
        }

        /// <summary>
        /// Unlike the RastRoom tests' start, this one does not assert free move, and it waits 2.5 s
        /// before the first walk.
        /// </summary>
        static void NewGame()
        {
            NewDataPath();
            Run("MainMenu");
            EngineLoop.Seconds(2.6f);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(1.2f);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(2.5f);
        }

        /// <summary>From the credentials: the hacking game's tutorial, then right and down onto the target.</summary>
        static void Hack()
        {
            // The first Return goes from the login to the credentials and the second enters the
            // hacking game. After its tutorial, right and then down onto the target wins, which
            // leaves the terminal on MainScreen.
            Tap(KeyCode.Return);
            EngineLoop.Seconds(0.5f);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(3.5f);
            Tap(KeyCode.RightArrow);
            EngineLoop.Seconds(1f);
            Tap(KeyCode.DownArrow);
            EngineLoop.Seconds(3.5f);
        }

        /// <summary>Opens the file at the index of the files app, from the main screen on its first icon.</summary>
        static void OpenFile(int index)
        {
            // RightArrow and Return open the files app. Each further RightArrow moves one file
            // along, so OpenFile(3) presses it three times before opening.
            Tap(KeyCode.RightArrow, KeyCode.Return);
            EngineLoop.Seconds(1f);
            for (int i = 0; i < index; i++) Tap(KeyCode.RightArrow);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(1f);
        }

        [Fact]
        public void TheSensorOpensTheTerminalWithTheNamedContentAtItsLogin()
        {
            OpenTerminal();
            Assert.Equal("Terminal", SceneManager.GetActiveScene().name);
            Assert.Equal("RastRoomTerminal", Terminal.content.name);
            Assert.Equal("LoginScreen", Terminal.currentStateName);
        }

        [Fact]
        public void PPausesTheTerminalWhoseKeysWaitAndTheMainMenuEntryConfirmedLoadsTheMainMenu()
        {
            OpenTerminal();
            var paused = Object.FindObjectOfType<global::Game.Scripts.GameDirector.Playing.PausedState>();
            // Losing focus turns on the paused state. P resumes, and P again pauses, with
            // Time.timeScale at 0.
            EngineLoop.Focus(false);
            Assert.True(paused.enabled);
            Tap(KeyCode.P);
            Assert.False(paused.enabled);
            Tap(KeyCode.P);
            Assert.Equal(0f, Time.timeScale);
            // Return resumes on the menu's first entry, and the terminal's login does not hack.
            Tap(KeyCode.Return);
            Assert.False(paused.enabled);
            Assert.Equal("LoginScreen", Terminal.currentStateName);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(0.5f);
            Assert.Equal("Hacking", Terminal.currentStateName);

            // P pauses, three downs reach the main menu entry, and two Returns choose and confirm
            // it. Loading the main menu leaves Time.timeScale back at 1.
            Tap(KeyCode.P, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return, KeyCode.Return);
            EngineLoop.Seconds(2f);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void WinningTheHackingGameAtTheLoginSavesTheTerminalHackedAndOpensTheMainScreen()
        {
            OpenTerminal();
            Hack();
            Assert.Equal("MainScreen", Terminal.currentStateName);
            // The hacked flag is written to RastRoomTerminal's save as soon as the game is won.
            Assert.Contains("\"hacked\":true", Saved("RastRoomTerminal"));
        }

        [Fact]
        public void AnEmailShowsItsLocalizedSubjectSenderReceiverAndText()
        {
            OpenTerminal();
            Hack();
            // Return opens the email app from the main screen's first icon. Down and Return open
            // the second email, whose localized fields the labels show.
            Tap(KeyCode.Return);
            EngineLoop.Seconds(1f);
            Tap(KeyCode.DownArrow, KeyCode.Return);
            EngineLoop.Seconds(1f);
            Assert.Equal("Parts", Shown("EmailApp/Screen/EmailDetail/Content/Subject"));
            Assert.Equal("Scrap dealer", Shown("EmailApp/Screen/EmailDetail/Content/From/Value"));
            Assert.Equal("Rast", Shown("EmailApp/Screen/EmailDetail/Content/To/Value"));
            Assert.Equal("The parts you asked for arrive tomorrow.", Shown("EmailApp/Screen/EmailDetail/Content/Text"));
        }

        [Fact]
        public void OpeningFilesSetsTheStoryStepNotifiesAndSavesThemOpenedOnce()
        {
            OpenTerminal();
            Hack();
            var raised = new List<string>();
            // Records the key of every Terminal_News_Opened event, so the test can count how often
            // the news file raised it.
            EventQueue.instance.AddListener("Terminal_News_Opened", e => raised.Add(e.key));
            OpenFile(0);
            Assert.Equal(1, StoryStepManager.GetStoryStep("rast_room_terminal").step);
            Tap(KeyCode.Escape);
            EngineLoop.Seconds(1f);
            // The step is reset and the first file is opened again. It stays 0, so opening a file
            // already opened does not run its story step a second time.
            StoryStepManager.GetStoryStep("rast_room_terminal").step = 0;
            Tap(KeyCode.Return);
            EngineLoop.Seconds(1f);
            Assert.Equal(0, StoryStepManager.GetStoryStep("rast_room_terminal").step);
            Tap(KeyCode.Escape);
            EngineLoop.Seconds(1f);
            // The next file along shows the "You watched the video" minor notification.
            Tap(KeyCode.RightArrow, KeyCode.Return);
            EngineLoop.Seconds(1f);
            Assert.Equal("You watched the video", GameObject.Find("NotificationsUI/MinorNotifications/Active").GetComponentInChildren<TMP_Text>().text);
            Tap(KeyCode.Escape);
            EngineLoop.Seconds(1f);
            Tap(KeyCode.RightArrow, KeyCode.Return);
            EngineLoop.Seconds(1f);
            // The event was raised exactly once, and the save lists the three files in the order
            // they were first opened.
            Assert.Equal(new[] { "Terminal_News_Opened" }, raised);
            Assert.Contains("\"openedFiles\":[\"rast_file_photo\",\"rast_file_video\",\"rast_file_news\"]", Saved("RastRoomTerminal"));
        }

        [Fact]
        public void AgainstTimeTheGameResetsAndItsExitDialogGoesBackToTheCredentials()
        {
            // Going left reaches the other terminal. Two Returns enter its hacking game with no
            // winning moves made.
            OpenTerminal(KeyCode.A);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(0.5f);
            Tap(KeyCode.Return);
            var game = Object.FindObjectOfType<HackingGame>();
            // With no moves, the game is in RESET_GAME after 13 s and back to PLAYING 5 s later.
            EngineLoop.Seconds(13f);
            Assert.Equal(HackingGame.States.RESET_GAME, game.currentStateName);
            EngineLoop.Seconds(5f);
            Assert.Equal(HackingGame.States.PLAYING, game.currentStateName);
            // Escape opens the exit dialog, LeftArrow picks its other button, and Return goes back
            // to the login's credentials screen.
            Tap(KeyCode.Escape, KeyCode.LeftArrow, KeyCode.Return);
            Assert.Equal("CredentialsScreen", Object.FindObjectOfType<Assets.Game.Terminal.States.LoginScreen>().currentStateName);
        }

        [Fact]
        public void ClosingGoesBackToTheRoomWithThePlayerAtTheSpawner()
        {
            OpenTerminal();
            Hack();
            // From the main screen, LeftArrow and Return close the terminal. RastRoom reloads with
            // the player within 0.01 of the spawner at (1.5, -6.5).
            Tap(KeyCode.LeftArrow, KeyCode.Return);
            EngineLoop.Seconds(4f);
            Assert.Equal("RastRoom", SceneManager.GetActiveScene().name);
            Assert.True(Vector3.Distance(new Vector3(1.5f, -6.5f), SelectorsManager.Player.transform.position) < 0.01f);
        }

        [Fact]
        public void TheNextVisitReadsTheSaveBackAndSkipsTheLoginAndTheProgramsLoading()
        {
            OpenTerminal();
            Hack();
            // Opens the executable at index 3 once, backs out twice, closes the terminal, then
            // walks right for 0.3 s into the sensor again.
            OpenFile(3);
            Tap(KeyCode.Escape);
            EngineLoop.Seconds(1f);
            Tap(KeyCode.Escape);
            EngineLoop.Seconds(1f);
            Tap(KeyCode.RightArrow, KeyCode.Return);
            EngineLoop.Seconds(4f);
            Hold(KeyCode.D, 0.3f);
            EngineLoop.Seconds(4f);
            // The saved state skips the login, and the executable shows "Running" without its
            // loading step.
            Assert.Equal("MainScreen", Terminal.currentStateName);
            OpenFile(3);
            Assert.Equal("Running", Shown("FilesApp/States/ViewingExecutable/Viewer/Executable/Content/Labels/ExecutingLabel"));
        }

        [Fact]
        public void TheLabyrinthProgramsCallbackGoesBackWithTheOpenedDoorPart()
        {
            NewGame();
            // Opens the Terminal scene with the LabyrinthTerminal04 content and no transition,
            // bypassing the labyrinth walk.
            Management.Load("Terminal", new ChangeSceneParameters { stringValue = "LabyrinthTerminal04" }, "RastRoomTerminal", Management.TransitionType.None);
            EngineLoop.Seconds(4f);
            Assert.Equal("MainScreen", Terminal.currentStateName);
            // Opening the first file runs the program's callback. The scene changes to RastRoom,
            // the request carries the opened-door-part argument, and the terminal's story step
            // becomes 2.
            OpenFile(0);
            EngineLoop.Seconds(1f);
            Assert.Equal("RastRoom", SceneManager.GetActiveScene().name);
            Assert.Equal(OpenBigDoorPart.FROM_LABYRINTH_COMPUTER_AND_OPENED_DOOR_PART, SelectorsManager.GameDirector.latestSceneChangeRequest.arguments.stringValue);
            Assert.Equal(2, StoryStepManager.GetStoryStep("terminal_labyrinth_04").step);
        }

        /// <summary>The grid's rules: a move conquers the nodes it leaves, slides to the node before a blocker, and reaching the target wins.</summary>
        [Fact]
        public void AMoveConquersTheNodesItLeavesStopsBeforeABlockerAndWinsOnTheTarget()
        {
            // Nodes are indexed row by row, index = row * 3 + column, as the asserted indexes
            // show. The blocker at 2 sits right of 1, and the target at 7 is two rows below 1.
            var nodes = new Node[3 * 3];
            Engine.Start(() =>
            {
                for (int i = 0; i < nodes.Length; i++)
                {
                    var node = new GameObject("Node" + i);
                    new GameObject("Sprite").transform.SetParent(node.transform);
                    node.transform.GetChild(0).gameObject.AddComponent<SpriteRenderer>();
                    nodes[i] = node.AddComponent<Node>();
                }
            });
            nodes[2].state = Node.State.BLOCKER;
            nodes[7].state = Node.State.TARGET;
            var listener = new Listener();
            // Movement starts at index 0 on a 3 by 3 grid and reports to the recording listener.
            var movement = new Movement(nodes, 0, 3, 3, listener);
            movement.MoveToRight();
            // Movement is stepped by hand with an engine frame after each Update. 60 frames are
            // enough for one slide.
            for (int i = 0; i < 60; i++) { movement.Update(); EngineLoop.Frame(); }
            // Moving right from 0 stops at 1, before the blocker at 2. The blocker counts one hit.
            Assert.Equal(1, movement.CurrentIndex);
            Assert.Equal(1, listener.hits);
            // Node 3 is set to NOT_CONQUERED so its colour can be compared with node 0, which the
            // move conquered when it left.
            nodes[3].CurrentState = Node.State.NOT_CONQUERED;
            Assert.NotEqual(nodes[3].GetComponentInChildren<SpriteRenderer>().color, nodes[0].GetComponentInChildren<SpriteRenderer>().color);
            movement.MoveToBottom();
            // Moving down from 1 passes 4 and stops on the target at 7. The loop ends as soon as
            // the win is reported.
            for (int i = 0; i < 60 && !listener.won; i++) { movement.Update(); EngineLoop.Frame(); }
            Assert.Equal(7, movement.CurrentIndex);
            Assert.True(listener.won);
        }

        /// <summary>
        /// Records what Movement reports: the number of hits and whether the target was reached.
        /// Conquered nodes are ignored.
        /// </summary>
        class Listener : INodeListener
        {
            public int hits;
            public bool won;
            public void OnNodeConquered(INode node) { }
            public void OnNodeObjectiveReached() => won = true;
            public void OnHit() => hits++;
        }
    }
}
