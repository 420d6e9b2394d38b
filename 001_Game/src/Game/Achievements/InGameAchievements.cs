/*
 * Runs as a persistent scene object that tracks which achievements the current profile has earned,
 * polls for new ones, shows a notification and saves the result. On the first Update it loads the
 * profile's saved status and builds the pending list from every catalogue entry not yet completed.
 * Each later frame asks AchievementsLogic.CheckAchievement about every pending id and unlocks
 * those that pass. Unlocking moves an entry from the pending list into the status and sets a dirty
 * flag, and Update then writes the status through Repository at most once per frame.
 */
using System.Collections.Generic;
using Game.Notifications;
using Game.Save;
using UnityEngine;

namespace Game.Achievements
{
    public class InGameAchievements : MonoBehaviour, Services.Achievements.IAchievementsHandler
    {
        public const string GameObjectName = "InGameAchievementsManager";

        /// <summary>
        /// Stays false until the first Update loads the saved status. Until then the pending list
        /// is empty, so direct unlock calls are ignored.
        /// </summary>
        private bool _loadedInitialStatus;
        /// <summary>
        /// Set by each unlock and cleared once Update has saved, so several unlocks in one frame
        /// cause a single write.
        /// </summary>
        private bool _needsToStoreAchievements;
        private List<Achievement> _pendingAchievements;
        /// <summary>
        /// Null until the first Update. It is replaced by a fresh instance when stats are reset.
        /// </summary>
        private AchievementStatus _achievementStatus;

        private void Awake()
        {
            _loadedInitialStatus = false;
            // The capacity equals the catalogue size, which is the largest number of entries the
            // pending list can hold.
            _pendingAchievements = new List<Achievement>(AchievementsLogic.achievementsDefinition.Length);
            DontDestroyOnLoad(gameObject);
            LogMessage("Achievements Script Initialized");
        }

        private void Update()
        {
            if (!_loadedInitialStatus)
            {
                // Loading happens here, once, instead of in Awake, so the save path uses whatever
                // profile is current on the first frame.
                _achievementStatus = Repository.Load();
                _loadedInitialStatus = true;
                AddPendingAchievements();
                if (Debug.isDebugBuild)
                {
                    LogMessage("Loaded achievements status: "+JsonUtility.ToJson(_achievementStatus));
                }
            }

            CheckAchievementsStatus();

            if (_needsToStoreAchievements)
            {
                Repository.Save(_achievementStatus);
                _needsToStoreAchievements = false;
            }
        }

        /// <summary>
        /// Only ids still in the pending list are unlocked. An id already earned, or any id passed
        /// before the first Update has filled the list, is dropped without effect.
        /// </summary>
        public void UnBlockAchievement(AchievementsLogic.AchievementId achievementId)
        {
            Achievement achievementPending = _pendingAchievements.Find((achievement) => achievement.achievementId == achievementId);
            if (achievementPending == null)
            {
                // It could be already finished
                return;
            }

            UnBlockAchievement(achievementPending);
        }

        private void UnBlockAchievement(Achievement achievement)
        {
            // Guards against storing or announcing the same achievement twice if it is already
            // recorded in the status.
            if (_achievementStatus.IsCompleted(achievement.achievementId))
            {
                return;
            }

            LogMessage($"Unblocking achievement {achievement.achievementId}");

            _achievementStatus.AddAccomplishedAchievement(achievement);

            // Removing the entry stops CheckAchievementsStatus from polling it on later frames.
            _pendingAchievements.Remove(achievement);
            AchievementsLogic.AchievementDefinition achievementDefinition =
                AchievementsLogic.GetAchievementInformation(achievement.achievementId);
            string notificationMessage = "<color=white>Achievement unlocked</color>\n\n" +
                                         achievementDefinition.strName;
            NotificationsManager.instance.LaunchMinorNotification
                (notificationMessage, achievement.pictureId, 10f);
            _needsToStoreAchievements = true;
        }

        /// <summary>
        /// Works in debug builds only. It clears every earned achievement, makes them all pending
        /// again and saves straight away rather than waiting for the dirty flag.
        /// </summary>
        public void ResetAllStats()
        {
            if (!Debug.isDebugBuild)
            {
                return;
            }

            LogMessage("Resetting all stats");
            _achievementStatus = new AchievementStatus();
            AddPendingAchievements();
            Repository.Save(_achievementStatus);
        }

        private void CheckAchievementsStatus()
        {
            // Try to unlock the pending achievements.
            foreach (Achievement achievement in _pendingAchievements.ToArray())
            {
                if (AchievementsLogic.CheckAchievement(achievement.achievementId))
                {
                    UnBlockAchievement(achievement);
                }
            }
        }

        private void AddPendingAchievements()
        {
            LogMessage("Adding Pending Achievements");
            // The list is cleared first, so rebuilding after a reset does not duplicate entries.
            _pendingAchievements.Clear();
            foreach (AchievementsLogic.AchievementDefinition achievementDefinition in AchievementsLogic.achievementsDefinition)
            {
                if (!_achievementStatus.IsCompleted(achievementDefinition.achievementId))
                {
                    LogMessage($"Pending achievement: {achievementDefinition.achievementId}");
                    _pendingAchievements.Add(new Achievement(achievementDefinition.achievementId, achievementDefinition.pictureId));
                }
            }
        }

        private static void LogMessage(string message)
        {
            Debug.Log("<color=#faff00>InGame Achievements</color>: " + message);
        }

        [System.Serializable]
        private class AchievementStatus
        {
            /// <summary>
            /// The serialized content of the save file: one record per earned achievement.
            /// </summary>
            public List<Achievement> achievements = new List<Achievement>();

            public void AddAccomplishedAchievement(Achievement achievement)
            {
                // Skips ids already present, so the list holds each achievement at most once.
                Achievement achievementUnlocked = achievements.Find(
                    achievementInStatus => achievementInStatus.achievementId == achievement.achievementId);
                if (achievementUnlocked != null)
                {
                    // Already stored
                    return;
                }

                // Stores a copy, so the status does not share an object with the pending list.
                Achievement newAchievement = new Achievement(achievement);
                achievements.Add(newAchievement);
            }

            public bool IsCompleted(AchievementsLogic.AchievementId achievementId)
            {
                return achievements.Find(ac => ac.achievementId == achievementId) != null;
            }
        }

        [System.Serializable]
        private class Achievement
        {
            public AchievementsLogic.AchievementId achievementId;
            public string pictureId;

            public Achievement(AchievementsLogic.AchievementId achievementId, string pictureId)
            {
                this.achievementId = achievementId;
                this.pictureId = pictureId;
            }

            public Achievement(Achievement other)
            {
                achievementId = other.achievementId;
                pictureId = other.pictureId;
            }
        }

        private static class Repository
        {
            private const string AchievementStatusCategory = "Achievements";
            private const string AchievementSaveFileName = "AchievementsStatus";

            /// <summary>
            /// With no saved file, Load returns an empty status, which leaves every catalogue entry
            /// pending.
            /// </summary>
            public static AchievementStatus Load()
            {
                AchievementStatus achievementStatus =
                    GameSaver<AchievementStatus>.Load(SavePath, AchievementSaveFileName);

                if (achievementStatus == null)
                {
                    // No status saved. Default is empty
                    achievementStatus = new AchievementStatus();
                }

                return achievementStatus;
            }

            public static void Save(AchievementStatus achievementStatus)
            {
                GameSaver<AchievementStatus>.Save(SavePath, AchievementSaveFileName, achievementStatus);
            }

            /// <summary>
            /// Example: with currentProfile 3 the path is "/Story/profile_3/Achievements/". The
            /// path is rebuilt on each call, so a save goes to the profile current at that moment,
            /// even though the status was loaded only once.
            /// </summary>
            private static string SavePath
            {
                get { return "/Story/profile_" + GeneralSettings.currentProfile + "/" + AchievementStatusCategory + "/"; }
            }
        }
    }

}
