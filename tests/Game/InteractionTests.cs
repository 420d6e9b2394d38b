/*
 * Drives the game with simulated keys from the main menu into RastRoom and checks how the player
 * interacts with the room: which element the interactive sensor targets, what the interaction menu
 * and its icons show, how looking, talking and choosing run story nodes, and what ends up saved.
 * Every test starts with NewGame, which asserts free move before returning, so all later steps
 * begin from the same state. The reload tests then load RastRoom a second time on top of that.
 * Hold, Interact and ReadOn pace input with fixed waits, and the positions and texts asserted
 * depend on those durations.
 */
using System.IO;
using System.Linq;
using Start.Prefabs;
using StoryNodesTool;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Game.GameStart;

namespace Tests.Game
{
    /// <summary>Exploring RastRoom: the interactive sensor and icons, the interaction menu, and the conversation with the mechanic.</summary>
    public class InteractionTests
    {
        /// <summary>
        /// Evaluated on each access rather than cached, so it reaches the current player's state
        /// machine even after RastRoom is loaded again.
        /// </summary>
        static PlayerExploreStatesManager Explore => SelectorsManager.Player.ExploreFSM;
        /// <summary>
        /// The choice UI counts as shown while its ParentElementsUI child is active. ReadOn stops
        /// on this so the caller can press an option key.
        /// </summary>
        static bool ChoiceShown => SelectorsManager.ChoiceElementsUI.transform.Find("ParentElementsUI").gameObject.activeSelf;

        /// <summary>New Game from the main menu, as the player starts it, into RastRoom's free move.</summary>
        static void NewGame()
        {
            // Runs before the main menu, so the saves that tests read later under DataPath are
            // written by this run.
            NewDataPath();
            Run("MainMenu");
            // The two Return taps, each after a wait, take the main menu into RastRoom. If the
            // menu's timing changes, these waits are what need adjusting.
            EngineLoop.Seconds(2.6f);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(1.2f);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(3f);
            // The guard every test relies on: a broken start sequence fails here rather than at a
            // later, less obvious step.
            Assert.True(Explore.IsInFreeMoveState);
        }

        /// <summary>
        /// Every movement in these tests is one of these holds. For example, S for 0.3 s and then A
        /// for 0.6 s puts the player at the poster, and S for 0.3 s then D for 1 s puts him at the
        /// mechanic.
        /// </summary>
        static void Hold(KeyCode key, float seconds)
        {
            Input.Press(key);
            EngineLoop.Seconds(seconds);
            Input.Release(key);
            // Settles for 0.3 s after release, so the sensor has caught up before the next
            // assertion or key.
            EngineLoop.Seconds(0.3f);
        }

        /// <summary>Opens the interaction menu (E) and, past its first 0.1 s, picks an action.</summary>
        static void Interact(KeyCode action)
        {
            Tap(KeyCode.E);
            // The 0.2 s wait is longer than the menu's first 0.1 s, so the action key is not
            // pressed too early.
            EngineLoop.Seconds(0.2f);
            Tap(action);
            // Lets the chosen action start before the caller reads its result.
            EngineLoop.Seconds(0.2f);
        }

        /// <summary>Reads on (F) until the conversation offers its choice or is over.</summary>
        static void ReadOn()
        {
            // The loop is capped at 20 rounds of 0.8 s plus one tap, about 16 s. A conversation
            // that never reaches a choice or free move ends the loop instead of hanging the test.
            for (int i = 0; i < 20; i++)
            {
                EngineLoop.Seconds(0.8f);
                // The check comes before the tap, so an F press never lands on a shown choice or
                // in free move.
                if (ChoiceShown || Explore.IsInFreeMoveState) break;
                Tap(KeyCode.F);
            }
            EngineLoop.Seconds(0.5f);
        }

        [Fact]
        public void TheSensorDetectsThePosterAndItsIconShowsItsName()
        {
            NewGame();
            Hold(KeyCode.S, 0.3f);
            Hold(KeyCode.A, 0.6f);
            Assert.Equal("RastRoom_Poster", SelectorsManager.InteractiveSensor.GetCurrentInteraciveElement().id);
            // Single throws unless exactly one icon has its image enabled, so this also asserts
            // that only the poster's icon is visible.
            var icon = Object.FindObjectsOfType<InteractionIcon>().Single(i => i.iconImage.enabled);
            Assert.Equal(Color.yellow, icon.iconImage.color);
            Assert.Equal("Poster", icon.text.text);
        }

        [Fact]
        public void TheMenuLooksAtThePosterAndClosesAndTheClosetsDirectActionComments()
        {
            NewGame();
            Hold(KeyCode.S, 0.3f);
            Hold(KeyCode.A, 0.6f);
            // The menu is inspected with no wait after E: its parent is already active, and the
            // talk icon's alpha is 0.1, compared to 3 decimals.
            Tap(KeyCode.E);
            var menu = SelectorsManager.InteractionElementsUI;
            Assert.True(menu.parentElementsUI.activeSelf);
            Assert.Equal(0.1f, menu.GetTalkIcon().GetComponent<Image>().color.a, 3);
            EngineLoop.Seconds(0.2f);
            Tap(KeyCode.L);
            EngineLoop.Seconds(1f);
            // L on the poster starts its "look" conversation, and ReadOn then reads it through to
            // free move.
            Assert.Equal("The bike I will ride one day.", SelectorsManager.ConversationElementsUI.conversationText.text);
            ReadOn();
            Assert.True(Explore.IsInFreeMoveState);

            // Escape as the menu's action closes the menu without starting anything, so the player
            // stays in free move.
            Interact(KeyCode.Escape);
            Assert.True(Explore.IsInFreeMoveState);
            Assert.False(menu.parentElementsUI.activeSelf);

            // Holding D for 1 s reaches the closet. There, E shows a comment directly rather than
            // the menu, and free move is kept.
            Hold(KeyCode.D, 1f);
            Tap(KeyCode.E);
            Assert.Equal("Locked. The key is long gone.", Object.FindObjectOfType<CommentText>().GetComponentInChildren<Text>().text);
            Assert.True(Explore.IsInFreeMoveState);
        }

        [Fact]
        public void TheMechanicsChoicesRunTheStoryFunctionsAndTakenOnesAreRememberedAndSaved()
        {
            NewGame();
            Hold(KeyCode.S, 0.3f);
            Hold(KeyCode.D, 1f);
            Interact(KeyCode.T);
            ReadOn();
            // While talking to the mechanic, the player stands within 0.01 of (4.75, -2.25).
            Assert.True(Vector2.Distance(new Vector2(4.75f, -2.25f), SelectorsManager.Player.transform.position) < 0.01f);
            // The first visit takes option 2, so the second visit can check that the taken option
            // is marked.
            Tap(KeyCode.Alpha2);
            ReadOn();
            Assert.True(Explore.IsInFreeMoveState);

            Interact(KeyCode.T);
            ReadOn();
            var options = SelectorsManager.ChoiceElementsUI.options;
            // On the second visit, the first option is white and the option taken before is grey.
            Assert.Equal(new[] { Color.white, Color.grey }, options.Take(2).Select(o => o.color));
            Tap(KeyCode.Alpha1);
            ReadOn();
            // Option 1 runs the story functions, which set the story step and give a screwdriver.
            // The save file then holds the keys of both options taken.
            Assert.True(StoryStepManager.instance.CheckEqualsThan("mechanic_1"));
            Assert.True(InventoryManager.CheckAvailabilityInCurrentInventory("Screwdriver", 1));
            var save = File.ReadAllText(Path.Combine(DataPath, "Saves/Story/profile_1/currentStatus.dat"));
            Assert.Contains("\"1_RastRoom_RastRoom_mechanic_choice_RastRoom_mechanic_choiceoption_0\"", save);
            Assert.Contains("\"1_RastRoom_RastRoom_mechanic_choice_RastRoom_mechanic_choiceoption_1\"", save);
        }

        /// <summary>
        /// Loading RastRoom a second time recreates the room's objects. The tests built on this
        /// check that looking still works and that actions do not run twice.
        /// </summary>
        static void NewGameThenTheRoomAgain()
        {
            NewGame();
            UnityEngine.SceneManagement.SceneManager.LoadScene("RastRoom");
            EngineLoop.Seconds(3f);
        }

        [Fact]
        public void AfterTheRoomIsLoadedAgainLookingAtThePosterStillTalks()
        {
            NewGameThenTheRoomAgain();
            Hold(KeyCode.S, 0.3f);
            Hold(KeyCode.A, 0.6f);
            Interact(KeyCode.L);
            EngineLoop.Seconds(0.8f);
            Assert.Equal("The bike I will ride one day.", SelectorsManager.ConversationElementsUI.conversationText.text);
        }

        [Fact]
        public void AfterTheRoomIsLoadedAgainTheMechanicsActionsRunOnce()
        {
            NewGameThenTheRoomAgain();
            Hold(KeyCode.S, 0.3f);
            Hold(KeyCode.D, 1f);
            Interact(KeyCode.T);
            ReadOn();
            Tap(KeyCode.Alpha1);
            ReadOn();
            // Summing over every Screwdriver entry catches both a duplicated entry and a doubled
            // amount: either would give 2.
            Assert.Equal(1, GeneralSettings.currentGameStatus.playerInventory.current_objects.Where(o => o.id == "Screwdriver").Sum(o => o.amount));
        }

        [Fact]
        public void ASecondOptionKeyDuringTheChoicesPulseSelectsNothingMore()
        {
            NewGame();
            Hold(KeyCode.S, 0.3f);
            Hold(KeyCode.D, 1f);
            Interact(KeyCode.T);
            ReadOn();
            // Both option keys arrive in one Tap. The assertion below shows that only the first,
            // Alpha2, is taken.
            Tap(KeyCode.Alpha2, KeyCode.Alpha1);
            ReadOn();
            Assert.True(Explore.IsInFreeMoveState);
            // Option 0 (Alpha1) is absent from usedKeyOptions, so the second key selected nothing.
            Assert.DoesNotContain("1_RastRoom_RastRoom_mechanic_choice_RastRoom_mechanic_choiceoption_0", GeneralSettings.currentGameStatus.usedKeyOptions);
        }

        [Fact]
        public void AnElementSwitchedOffUnderTheSensorIsNoLongerItsTarget()
        {
            NewGame();
            // Adds a test element named "Near" at (0.5, 0) with a unit size, close enough for the
            // sensor to pick up within 0.3 s.
            var near = InteractionUI.Element("Near", new Vector3(0.5f, 0f), Vector2.one);
            EngineLoop.Seconds(0.3f);
            var sensor = SelectorsManager.InteractiveSensor;
            Assert.Equal("Near", sensor.GetCurrentInteraciveElement().id);
            // Deactivating the element makes the sensor drop it within 0.1 s, so the getter
            // returns null.
            near.gameObject.SetActive(false);
            EngineLoop.Seconds(0.1f);
            Assert.Null(sensor.GetCurrentInteraciveElement());
        }

        [Fact]
        public void TheSensorPicksTheClosestElementWithinReach()
        {
            NewGame();
            // Near sits 0.5 to the right and Far 0.8 to the left. The closer one, Near, wins
            // first.
            InteractionUI.Element("Near", new Vector3(0.5f, 0f), Vector2.one);
            InteractionUI.Element("Far", new Vector3(-0.8f, 0f), Vector2.one);
            EngineLoop.Seconds(0.3f);
            var sensor = SelectorsManager.InteractiveSensor;
            Assert.Equal("Near", sensor.GetCurrentInteraciveElement().id);
            // Moving left for 0.15 s brings the player closer to Far than to Near, and the target
            // switches.
            Hold(KeyCode.A, 0.15f);
            Assert.Equal("Far", sensor.GetCurrentInteraciveElement().id);
            // Moving down for 0.3 s leaves both out of reach, so no element is targeted.
            Hold(KeyCode.S, 0.3f);
            Assert.Null(sensor.GetCurrentInteraciveElement());
        }

        [Fact]
        public void ASwitchWhoseConditionsAllFailTakesItsLastOutputWhateverAnEarlierSwitchFound()
        {
            NewGame();
            var start = GameObject.Find("StoryNodes").transform.Find("RastRoom_mechanic_start").gameObject;
            var items = GeneralSettings.currentGameStatus.playerInventory.current_objects;
            // With a screwdriver in the inventory, starting from RastRoom_mechanic_start leads to
            // RastRoom_mechanic_back. Once the inventory is cleared, the same start leads to
            // RastRoom_mechanic_hello.
            items.Add(new currentInvObject { id = "Screwdriver", amount = 1 });
            StoryNodesExecutionManager.instance.StartStoryNodesExecution(start);
            Assert.Equal("RastRoom_mechanic_back", StoryNodesExecutionManager.instance.GetCurrentActiveNode().name);
            items.Clear();
            StoryNodesExecutionManager.instance.StartStoryNodesExecution(start);
            Assert.Equal("RastRoom_mechanic_hello", StoryNodesExecutionManager.instance.GetCurrentActiveNode().name);
        }

        [Fact]
        public void ACustomTalkingAnimationActionForRastReachesHisConversation()
        {
            NewGame();
            // The action value "Rast-Shrug" is raised through the ExecutedActionNode event. The
            // texting state then reports "Shrug", the part after "Rast-".
            var action = new StoryNodeAction { variableName = "function_ActionCustomTalkingAnimation", variableValue = "Rast-Shrug" };
            StoryNodesEventManager.TriggerEvent("ExecutedActionNode", new StoryNodesEvent("RastRoom_action", true, new System.Collections.Generic.List<StoryNodeAction> { action }));
            // The true argument also finds the state while its object is inactive.
            Assert.Equal("Shrug", Object.FindObjectOfType<BasicInteractionTextingState>(true).GetCustomRASTanimation());
        }
    }
}
