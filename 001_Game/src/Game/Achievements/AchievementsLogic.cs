/*
 * Holds the static achievement catalogue and the rule that decides when a story-driven achievement
 * is ready to unlock. The enum names each achievement. The definition array gives each one a
 * display name, a description and a picture path. A private dictionary ties some ids to a story
 * line and a minimum step. CheckAchievement reads the current step of that story line from
 * StoryStepManager and compares it with the threshold, while GetAchievementInformation looks a
 * definition up by id. Ids with no dictionary entry never pass the check, so they can only be
 * granted through a direct UnBlockAchievement call on the handler.
 */
using System;
using System.Collections.Generic;
using Game.Save;
using UnityEngine;

namespace Game.Achievements
{
    public static class AchievementsLogic
    {
        /// <summary>
        /// Members take the integers 0 to 22 in declaration order. Each member has an entry in
        /// achievementsDefinition, but only 19 of them also appear in the story-step table.
        /// </summary>
        public enum AchievementId
        {
            I_KNOW_KUNG_FU,
            BEER_TALE,
            HACKERMAN,
            RUSSIAN_DAWN,
            THE_REUNITED_FAMILY,
            THE_GAS_BROTHERS,
            PUSHOVER,
            MAD_RAST_BEYOND_THUNDERDOME,
            GOT_TALENT,
            RAGNAROK,
            LITTLE_TROUBLE_IN_JAPAN,
            CASSETTEDROME,
            INNERSPACE,
            BLACKSMITH_APPRENTICE,
            DOG_WHISPERER,
            FREE_WILLY,
            EYE_OF_THE_TIGER,
            AVENGERS_ASSEMBLE,
            THE_END,
            LAST_FIGHT,
            COMPLETE_VR,
            RATATOUILLE,
            INVINCIBLE
        }

        /// <summary>
        /// Unlock rule for one achievement: it counts as ready once the story line named storyLine
        /// has reached step neededValue or any later step.
        /// </summary>
        private class AchievementUnblockedByStoryStep
        {
            public readonly string storyLine;
            public readonly int neededValue;
            public AchievementUnblockedByStoryStep(string storyLine, int neededValue)
            {
                this.storyLine = storyLine;
                this.neededValue = neededValue;
            }
        }

        /// <summary>
        /// Immutable catalogue entry that pairs an id with the text and picture shown when it
        /// unlocks.
        /// </summary>
        public class AchievementDefinition
        {
            public readonly AchievementId achievementId;
            public readonly string strName;
            public readonly string strDescription;
            public readonly string pictureId;

            public AchievementDefinition(AchievementId achievementId, string name, string desc, string pictureId)
            {
                this.achievementId = achievementId;
                strName = name;
                strDescription = desc;
                // Prepends the folder, so "Logro_00" is stored as "Achievements/Logro_00". Callers
                // get the full path, and InGameAchievements passes it unchanged to the
                // notification.
                this.pictureId = "Achievements/"+pictureId;
            }
        }

        /// <summary>
        /// There is one entry per enum member, but not in enum order: LAST_FIGHT comes before
        /// THE_END here. Lookups match by id rather than by index, so the order does not affect
        /// them. InGameAchievements walks this array to build its pending list, so every entry is a
        /// candidate to unlock. Several entries share the same picture.
        /// </summary>
        public static readonly AchievementDefinition[] achievementsDefinition = new[]
        {
            new AchievementDefinition(
                achievementId: AchievementId.I_KNOW_KUNG_FU,
                name: "I know Kung-Fu", desc: "Complete the turorial",
                pictureId: "Logro_14"),
            new AchievementDefinition(
                achievementId: AchievementId.BEER_TALE,
                name: "Beer Tale",
                desc: "Get a drink for a drunk",
                pictureId: "Logro_00"),
            new AchievementDefinition(
                achievementId: AchievementId.HACKERMAN,
                name: "Hackerman",
                desc: "Hack a computer",
                pictureId: "Logro_14"),
            new AchievementDefinition(
                achievementId: AchievementId.RUSSIAN_DAWN,
                name: "Russian Dawn",
                desc: "Defeat Ogon Brotovich",
                pictureId: "Logro_01"),
            new AchievementDefinition(
                achievementId: AchievementId.THE_REUNITED_FAMILY,
                name: "The reunited family",
                desc: "Join the meeting",
                pictureId: "Logro_14"),
            new AchievementDefinition(
                achievementId: AchievementId.THE_GAS_BROTHERS,
                name: "The gas brother",
                desc: "Defeat the evil twins",
                pictureId: "Logro_02"),
            new AchievementDefinition(
                achievementId: AchievementId.PUSHOVER,
                name: "Pushover",
                desc: "Gives back to the bakers what belongs to them",
                pictureId: "Logro_11"),
            new AchievementDefinition(
                achievementId: AchievementId.MAD_RAST_BEYOND_THUNDERDOME,
                name: "Mad Rast Beyond Thunderdome",
                desc: "Enter in Uber city",
                pictureId: "Logro_06"),
            new AchievementDefinition(
                achievementId: AchievementId.GOT_TALENT,
                name: "Got Talent",
                desc: "Win in sing contest",
                pictureId: "Logro_01"),
            new AchievementDefinition(
                achievementId: AchievementId.RAGNAROK,
                name: "Ragnarok",
                desc: "Defeat Rodgar and Jotun",
                pictureId: "Logro_03"),
            new AchievementDefinition(
                achievementId: AchievementId.LITTLE_TROUBLE_IN_JAPAN,
                name: "Little trouble in big japan",
                desc: "Defeat Aki",
                pictureId: "Logro_04"),
            new AchievementDefinition(
                achievementId: AchievementId.CASSETTEDROME,
                name: "Cassetedrome",
                desc: "Defeat the mainframe",
                pictureId: "Logro_05"),
            new AchievementDefinition(
                achievementId: AchievementId.INNERSPACE,
                name: "Inner space",
                desc: "Help Carly",
                pictureId: "Logro_07"),
            new AchievementDefinition(
                achievementId: AchievementId.BLACKSMITH_APPRENTICE,
                name: "Blacksmith apprentice",
                desc: "Build an axe for Mudmum",
                pictureId: "Logro_08"),
            new AchievementDefinition(
                achievementId: AchievementId.DOG_WHISPERER,
                name: "Dog Whisperer",
                desc: "Get a pet for mudmum",
                pictureId: "Logro_09"),
            new AchievementDefinition(
                achievementId: AchievementId.FREE_WILLY,
                name: "Free Willy",
                desc: "Free the prisoner",
                pictureId: "Logro_10"),
            new AchievementDefinition(
                achievementId: AchievementId.EYE_OF_THE_TIGER,
                name: "Rocky",
                desc: "Defeat the boxer in the Shimai Sisters district",
                pictureId: "Logro_13"),
            new AchievementDefinition(
                achievementId: AchievementId.AVENGERS_ASSEMBLE,
                name: "Avengers, Assemble!",
                desc: "Get the gangs support",
                pictureId: "Logro_11"),
            new AchievementDefinition(
                achievementId: AchievementId.LAST_FIGHT,
                name: "Last Fight",
                desc: "Defeat Rotte",
                pictureId: "Logro_11"),
            new AchievementDefinition(
                achievementId: AchievementId.THE_END,
                name: "The end",
                desc: "Complete the main story",
                pictureId: "Logro_11"),
            new AchievementDefinition(
                achievementId: AchievementId.COMPLETE_VR,
                name: "PRO Gamer",
                desc: "Complete all levels in the VR training",
                pictureId: "Logro_14"),
            new AchievementDefinition(
                achievementId: AchievementId.RATATOUILLE,
                name: "Eat a rat",
                desc: "Eat a rat",
                pictureId: "Logro_11"),
            new AchievementDefinition(
                achievementId: AchievementId.INVINCIBLE,
                name: "Invincible",
                desc: "Complete a combat level without being hit",
                pictureId: "Logro_11")
        };

        /// <summary>
        /// Lists the achievements unlocked purely by story progress. The four members absent here
        /// (LAST_FIGHT, COMPLETE_VR, RATATOUILLE, INVINCIBLE) make CheckAchievement return false
        /// for good. The story-line strings must match the names StoryStepManager.GetStoryStep
        /// resolves, and the numbers are compared with &gt;=.
        /// </summary>
        private static readonly Dictionary<AchievementId, AchievementUnblockedByStoryStep>
            _achievementsUnblockedByStoryStep = new Dictionary<AchievementId, AchievementUnblockedByStoryStep>()
            {
                {
                    AchievementId.I_KNOW_KUNG_FU, new AchievementUnblockedByStoryStep("main", 90)
                },
                {
                    AchievementId.BEER_TALE, new AchievementUnblockedByStoryStep("main", 131)
                },
                {
                    AchievementId.HACKERMAN, new AchievementUnblockedByStoryStep("main", 150)
                },
                {
                    AchievementId.RUSSIAN_DAWN, new AchievementUnblockedByStoryStep("main", 190)
                },
                {
                    AchievementId.THE_REUNITED_FAMILY, new AchievementUnblockedByStoryStep("main", 206)
                },
                {
                    AchievementId.THE_GAS_BROTHERS, new AchievementUnblockedByStoryStep("main", 320)
                },
                {
                    AchievementId.PUSHOVER, new AchievementUnblockedByStoryStep("main", 336)
                },
                {
                    AchievementId.MAD_RAST_BEYOND_THUNDERDOME, new AchievementUnblockedByStoryStep("main", 366)
                },
                {
                    AchievementId.GOT_TALENT, new AchievementUnblockedByStoryStep("ironPinUps", 70)
                },
                {
                    AchievementId.RAGNAROK, new AchievementUnblockedByStoryStep("vikings", 99)
                },
                {
                    AchievementId.LITTLE_TROUBLE_IN_JAPAN, new AchievementUnblockedByStoryStep("ironPinUps", 139)
                },
                {
                    AchievementId.CASSETTEDROME, new AchievementUnblockedByStoryStep("airs", 199)
                },
                {
                    AchievementId.INNERSPACE, new AchievementUnblockedByStoryStep("bitmanCity", 49)
                },
                {
                    AchievementId.BLACKSMITH_APPRENTICE, new AchievementUnblockedByStoryStep("chaseCity", 69)
                },
                {
                    AchievementId.DOG_WHISPERER, new AchievementUnblockedByStoryStep("mudmumCity", 79)
                },
                {
                    AchievementId.FREE_WILLY, new AchievementUnblockedByStoryStep("niñaCity", 59)
                },
                {
                    AchievementId.EYE_OF_THE_TIGER, new AchievementUnblockedByStoryStep("robotBoxer", 49)
                },
                {
                    AchievementId.AVENGERS_ASSEMBLE, new AchievementUnblockedByStoryStep("main", 425)
                },
                {
                    AchievementId.THE_END, new AchievementUnblockedByStoryStep("main", 451)
                }
            };

        /// <summary>
        /// Linear search over the definitions by id. It returns null when no entry matches, which
        /// cannot happen for the current enum because every member has a definition. The null
        /// branch returns the same value that Find produced.
        /// </summary>
        public static AchievementDefinition GetAchievementInformation(AchievementId achievementId)
        {
            AchievementDefinition achievementInformation = Array.Find(achievementsDefinition,
                (achievement) => achievement.achievementId == achievementId);
            if (achievementInformation == null)
            {
                return null;
            }

            return achievementInformation;
        }

        /// <summary>
        /// Check if an achievement is ready to be unlocked.
        /// Criteria must not be time dependant.
        /// Check is performed continuous.
        /// </summary>
        /// <param name="achievementId"></param>
        /// <returns>True if achievement is satisfying all the criteria to be unlocked as soon as possible</returns>
        public static bool CheckAchievement(AchievementId achievementId)
        {
            // Returns false until the story manager object exists and a game status is loaded.
            // Unity's bool conversion also treats a destroyed manager as false. As a result,
            // polling from the menu or during loading unlocks nothing.
            if (!StoryStepManager.instance || GeneralSettings.currentGameStatus == null)
            {
                return false;
            }

            if (_achievementsUnblockedByStoryStep.ContainsKey(achievementId))
            {
                // The ContainsKey check above guarantees this indexer finds the key, so it cannot
                // throw here.
                AchievementUnblockedByStoryStep achievement = _achievementsUnblockedByStoryStep[achievementId];
                Steps currentStoryLineStory = StoryStepManager.GetStoryStep(achievement.storyLine);
                // Example: BEER_TALE needs "main" at 131. At step 130 this returns false, and at
                // 131 or any higher step it returns true. The test therefore holds from then on
                // unless the stored step goes back below the threshold.
                return currentStoryLineStory.step >= achievement.neededValue;
            }

            // Ids without a story-step rule land here, as do the four achievements listed only in
            // the catalogue.
            return false;
        }
    }
}
