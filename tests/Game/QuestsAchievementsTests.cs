/*
 * Triggers inventory changes, story steps and direct notification calls, then reads the active
 * minor notifications as "text | sprite" strings. Story steps are set through StoryStepManager,
 * and each change gets two frames to reach the notifications. The last test restarts RastRoom to
 * check what survives a new run.
 */
using System.IO;
using System.Linq;
using Game.Notifications;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Game
{
    /// <summary>Notifications from the inventory, quests announced by the story steps, and achievements kept in game without Steam.</summary>
    public class QuestsAchievementsTests
    {
        /// <summary>The minor notifications showing: their text and sprite.</summary>
        static string[] Toasts()
        {
            // Text and sprite are joined into one string, so a single comparison covers both. A
            // missing sprite leaves nothing after the separator.
            return GameObject.Find("NotificationsUI/MinorNotifications/Active").GetComponentsInChildren<MinorNotification>()
                .Select(n => n.GetComponentInChildren<TMP_Text>().text + " | " + n.transform.Find("Image").GetComponent<Image>().sprite?.name).ToArray();
        }

        static void Step(string line, int step)
        {
            StoryStepManager.instance.SetStoryStep(line, step);
            EngineLoop.Frames(2);
        }

        [Fact]
        public void PickedUpItemsShowTheirToastsWithTheirSpriteFiveAtMostAtOnce()
        {
            var log = InventoryTests.Room();
            InventoryManager.AddItemInventory("Screwdriver", 1);
            InventoryManager.AddItemInventory("Battery", 1);
            Assert.Equal(new[] { "Screwdriver has been added to your inventory | Screwdriver", "Battery has been added to your inventory | Battery" }, Toasts());
            for (int i = 0; i < 4; i++) NotificationsManager.instance.LaunchMinorNotification("Note " + i);
            // Two item toasts plus four notes make six requests. Only five show, and the overflow
            // is logged.
            Assert.Equal(5, Toasts().Length);
            Assert.Contains(log, l => l.Contains("Too many minor notifications"));
            // After 5.5 s every toast has expired.
            EngineLoop.Seconds(5.5f);
            Assert.Empty(Toasts());
        }

        [Fact]
        public void AQuestIsAnnouncedWhenTheStepCompletesItsLastObjective()
        {
            InventoryTests.Room();
            Step("main", 1);
            Assert.Equal(new[] { "A letter for Rast | QuestIcon" }, Toasts());
            // Mechanic step 1 announces nothing new. Step 3 announces the lamp quest as the second
            // toast.
            Step("mechanic", 1);
            Assert.Single(Toasts());
            Step("mechanic", 3);
            Assert.Equal("The mechanic's lamp | QuestIcon", Toasts()[1]);
        }

        [Fact]
        public void AStoryStepRuleUnlocksItsAchievementOnceAndTheStatusIsKeptForTheNextRun()
        {
            var log = InventoryTests.Room();
            Step("main", 90);
            Assert.Contains("<color=white>Achievement unlocked</color>\n\nI know Kung-Fu | Logro_14", Toasts());
            // Exactly one achievement status file exists anywhere under the data path after the
            // unlock.
            Assert.Single(Directory.GetFiles(GameStart.DataPath, "AchievementsStatus*", SearchOption.AllDirectories));
            Step("main", 131);
            Assert.Contains(Toasts(), t => t.Contains("Beer Tale"));

            // Restarted with the profile marked as loaded: step 131 is kept, and the achievements
            // unlocked earlier do not toast again.
            GeneralSettings.profileLoaded = true;
            GameStart.Run("RastRoom");
            EngineLoop.Seconds(1f);
            Assert.Equal(131, StoryStepManager.GetStoryStep("main").step);
            Assert.Empty(Toasts());
        }
    }
}
