/*
 * Tests the inventory in RastRoom as New Game leaves it. Room loads the new_game checkpoint from
 * streaming assets as the live status, marks a profile as loaded and runs the scene directly,
 * skipping the menu; other test classes reuse it. Give adds one of each named item. The properties
 * report the explore and inventory states, the selected slot, and the held item ids in inventory
 * order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.Game.GameStart;

namespace Tests.Game
{
    /// <summary>The inventory in RastRoom from the keyboard: open (hiding the tutorial's hints), browse and close; use an item on an element; combine two items.</summary>
    public class InventoryTests
    {
        static global::Game.Player.PlayerStatesMachine Player => SelectorsManager.Player;
        static string ExploreState => Player.ExploreFSM.currentStateName;
        static string InventoryState => Object.FindObjectOfType<InventoryStateMachine>().currentStateName;
        static string Selected => SelectorsManager.InventoryElementsUi.GetCurrentSelected().name;
        /// <summary>
        /// Ids are joined by spaces in inventory order, for example "Screwdriver EmptyFlashlight".
        /// </summary>
        static string Held => string.Join(" ", InventoryManager.GetCurrentInventory().current_objects.Select(o => o.id));

        /// <summary>RastRoom as New Game opens it (the new_game checkpoint's status), in exploration; returns what the code logs.</summary>
        internal static List<string> Room()
        {
            NewDataPath();
            // The status is read straight from the checkpoint file, so each test starts as New
            // Game would without going through the menu.
            GeneralSettings.currentGameStatus = JsonUtility.FromJson<CurrentGameStatus>(File.ReadAllText(Application.streamingAssetsPath + "/CheckPoints/new_game.json"));
            GeneralSettings.profileLoaded = true;
            var log = Run("RastRoom");
            EngineLoop.Seconds(1f);
            return log;
        }

        static void Give(params string[] items)
        {
            foreach (var item in items) InventoryManager.AddItemInventory(item, 1);
        }

        [Fact]
        public void WalkingOntoTheToolsPicksThemUpAndTheInventoryOpensBrowsesAndCloses()
        {
            Room();
            Tap(KeyCode.I);
            Assert.Equal("PlayerExploreFreeMove", ExploreState);
            // Walking right for 0.6 s onto the tools picks up both of them.
            Input.Press(KeyCode.RightArrow);
            EngineLoop.Seconds(0.6f);
            Input.Release(KeyCode.RightArrow);
            EngineLoop.Seconds(0.5f);
            Assert.Equal("Screwdriver EmptyFlashlight", Held);
            var hint = GameObject.Find("TutorialTexts/OpenInventory");
            Assert.Equal("I: open the inventory.", hint.GetComponent<TMPro.TMP_Text>().text);

            // Opening the inventory hides the OpenInventory hint and selects the first item.
            // Escape closes it, and the hint comes back two frames later.
            Tap(KeyCode.I);
            Assert.False(hint.activeSelf);
            Assert.Equal("InventoryNormalState", InventoryState);
            Assert.True(SelectorsManager.InventoryElementsUi.parentElementsUI.activeSelf);
            Assert.Equal("Screwdriver", Selected);
            Tap(KeyCode.RightArrow);
            Assert.Equal("EmptyFlashlight", Selected);
            Tap(KeyCode.Escape);
            Assert.Equal("PlayerExploreFreeMove", ExploreState);
            Assert.False(SelectorsManager.InventoryElementsUi.parentElementsUI.activeSelf);
            EngineLoop.Frames(2);
            Assert.True(hint.activeSelf);
        }

        [Fact]
        public void TheToolsArePickedUpOnceAGameNotAgainOnALaterVisit()
        {
            Room();
            Input.Press(KeyCode.RightArrow);
            EngineLoop.Seconds(0.6f);
            Input.Release(KeyCode.RightArrow);
            EngineLoop.Seconds(0.5f);
            Assert.Equal("Screwdriver EmptyFlashlight", Held);
            // One Screwdriver is removed so the reload can show whether the tools are picked up
            // again. Only EmptyFlashlight may remain afterwards.
            InventoryManager.RemoveItemInventory("Screwdriver", 1);

            UnityEngine.SceneManagement.SceneManager.LoadScene("RastRoom");
            EngineLoop.Seconds(1f);
            // The player is placed at (3, 0) instead of walking there and is given 0.5 s on the
            // spot.
            Player.Character.transform.position = new Vector3(3f, 0f, 0f);
            EngineLoop.Seconds(0.5f);
            Assert.Equal("EmptyFlashlight", Held);
        }

        [Fact]
        public void AnItemUsedOnTheElementItServesRunsItsCauseAndEffectAnyOtherIsRefused()
        {
            Room();
            Give("EmptyFlashlight", "Screwdriver");
            // At (-2.5, 1) the element is under the sensor. Return with EmptyFlashlight is
            // refused, so the inventory stays open and unchanged. The Screwdriver, one slot to the
            // right, runs the effect: the player is back in free move and the Screwdriver is
            // replaced by a Battery.
            Player.Character.transform.position = new Vector3(-2.5f, 1f, 0f);
            EngineLoop.Seconds(0.5f);
            Tap(KeyCode.I, KeyCode.Return);
            Assert.Equal("InventoryNormalState", InventoryState);
            Assert.Equal("EmptyFlashlight Screwdriver", Held);

            Tap(KeyCode.RightArrow, KeyCode.Return);
            EngineLoop.Frames(2);
            Assert.Equal("PlayerExploreFreeMove", ExploreState);
            Assert.Equal("EmptyFlashlight Battery", Held);
        }

        [Fact]
        public void TwoItemsCombineByTheirRecipeOthersFlashRedAndStay()
        {
            Room();
            Give("Screwdriver", "Battery", "EmptyFlashlight");
            // C marks Screwdriver, then C on Battery tries a pair with no recipe. The combine
            // state lasts a moment and returns to normal after 0.3 s with the items unchanged.
            Tap(KeyCode.I, KeyCode.C, KeyCode.RightArrow, KeyCode.C);
            Assert.Equal("InventoryCombineState", InventoryState);
            EngineLoop.Seconds(0.3f);
            Assert.Equal("InventoryNormalState", InventoryState);
            Assert.Equal("Screwdriver Battery EmptyFlashlight", Held);
            // Browsing starts again from the first item.

            Tap(KeyCode.RightArrow, KeyCode.C, KeyCode.RightArrow, KeyCode.Return);
            // Starting again from Screwdriver, the keys move to Battery, mark it with C, move to
            // EmptyFlashlight and confirm with Return. The pair becomes a Flashlight, which is
            // then selected.
            Assert.Equal("Screwdriver Flashlight", Held);
            Assert.Equal("Flashlight", Selected);
            Assert.Equal("InventoryNormalState", InventoryState);
        }
    }
}
