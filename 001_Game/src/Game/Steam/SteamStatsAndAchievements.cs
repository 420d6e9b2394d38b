/*
 * Syncs the game's achievements with Steam user stats. Update first requests current stats until
 * the request call succeeds; OnUserStatsReceived, on an OK result for this game, loads each
 * achievement's state and display text and enables checking. From then on each frame asks
 * AchievementChecker whether any new achievement was unlocked, and StoreStats is retried every
 * frame until it succeeds. UnBlockAchievement lets other code unlock one achievement directly,
 * marking it pending when Steam does not accept it so Check can retry it.
 */
using Steamworks;
using UnityEngine;
using Services.Achievements;
using Game.Achievements;

namespace Game.Steam
{
    public class SteamStatsAndAchievements : MonoBehaviour, IAchievementsHandler
    {
        public const string GameObjectName = "SteamStatsAndAchievements";

        private const uint AppId = 0;

        private CGameID m_GameID;
        /// <summary>
        /// Set when an unlock was sent and cleared only after StoreStats returns true.
        /// </summary>
        private bool _needsToStoreStats;
        /// <summary>
        /// True once RequestCurrentStats has returned true; it is reset in OnEnable, so re-enabling
        /// the component requests stats again.
        /// </summary>
        private bool _requestedStats;
        /// <summary>
        /// Stays false until stats for this game arrive with an OK result, so Check never runs on
        /// unloaded achievement state.
        /// </summary>
        private bool _areAchievementsValid;
        private AchievementChecker _achievementChecker;
        protected Callback<UserAchievementStored_t> m_UserAchievementStored;
        protected Callback<UserStatsReceived_t> m_UserStatsReceived;

        private void Awake()
        {
            _achievementChecker = new AchievementChecker();
            DontDestroyOnLoad(gameObject);

            LogMessage("Achievements Script Initialized");
        }

        private void OnEnable()
        {
            if (!SteamManager.Initialized)
                return;

            m_GameID = new CGameID(SteamUtils.GetAppID());
            _requestedStats = false;
            _needsToStoreStats = false;
            _areAchievementsValid = false;
            m_UserAchievementStored =
                Callback<UserAchievementStored_t>.Create(new Callback<UserAchievementStored_t>.
                    DispatchDelegate(OnAchievementStored));
            m_UserStatsReceived =
                Callback<UserStatsReceived_t>.Create(new Callback<UserStatsReceived_t>.DispatchDelegate(
                    OnUserStatsReceived));
        }

        private void Update()
        {
            if (!SteamManager.Initialized)
                return;

            // A false result leaves the flag unset, so the request is repeated on the next frame.
            if (!_requestedStats)
            {
                var result = SteamUserStats.RequestCurrentStats();
                LogMessage(string.Format("Requested User stats, result: {0}", result));
                _requestedStats = result;
            }

            if (_areAchievementsValid)
            {
                if (_achievementChecker.Check())
                {
                    _needsToStoreStats = true;
                }
            }

            if (_needsToStoreStats)
            {
                LogMessage("Storing User stats");
                var result = SteamUserStats.StoreStats();
                LogMessage(string.Format("Store stats result: {0}", result));
                // A failed store keeps the flag set, so it is retried next frame.
                _needsToStoreStats = !result;
            }
        }

        private void OnAchievementStored(UserAchievementStored_t pCallback)
        {
            if (m_GameID == new CGameID(pCallback.m_nGameID))
            {
                // A zero max progress is logged as an unlock, anything else as a progress update
                // with current and max values.
                if (pCallback.m_nMaxProgress == 0)
                {
                    LogMessage("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
                }
                else
                {
                    LogMessage("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" +
                               pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
                }
            }
            else
            {
                LogMessage(string.Format("An achievement stored callback was received for another game {0}",
                    pCallback.m_nGameID));
            }
        }

        private void OnUserStatsReceived(UserStatsReceived_t pCallback)
        {
            if (!SteamManager.Initialized)
                return;

            // Both checks must pass: the callback id cast to uint must equal the running app id, and the full
            // id must equal the one read in OnEnable.
            if ((uint)pCallback.m_nGameID != (uint)m_GameID.AppID())
                return;

            if ((ulong)m_GameID != pCallback.m_nGameID)
                return;

            // A failed result only logs, leaving _areAchievementsValid false, and no new request
            // is made because _requestedStats is already true.
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                LogMessage("Received stats and achievements from Steam");
                _achievementChecker.OnUserStatsReceived();
                _areAchievementsValid = true;
            }
            else
            {
                LogMessage("RequestStats - failed, " + pCallback.m_eResult);
            }
        }

        /// <summary>
        /// Store is requested even if Steam does not accept the unlock; the achievement then stays
        /// pending for Check to retry.
        /// </summary>
        public void UnBlockAchievement(AchievementsLogic.AchievementId achievementId)
        {
            _achievementChecker.UnblockAchievement(achievementId);
            _needsToStoreStats = true;
        }

        public void ResetAllStats()
        {
        }

        /// <summary>
        /// Mirrors one achievement definition; pending marks an unlock that Steam has not yet
        /// accepted.
        /// </summary>
        private class Achievement
        {
            public readonly string achievementId;
            public string strName;
            public string strDescription;
            public bool achieved;
            public bool pending;

            // Defines an achievement
            public Achievement(AchievementsLogic.AchievementDefinition achievementDefinition)
            {
                // The id is stored as the enum name, which Check parses back and Steam calls use
                // as the API name.
                achievementId = achievementDefinition.achievementId.ToString();
                strName = achievementDefinition.strName;
                strDescription = achievementDefinition.strDescription;
                achieved = false;
            }
        }

        private class AchievementChecker
        {
            private readonly Achievement[] m_Achievements;

            public AchievementChecker()
            {
                var achievements = AchievementsLogic.achievementsDefinition;

                m_Achievements = new Achievement[achievements.Length];

                for (int i = 0, iMax = achievements.Length; i < iMax; ++i)
                {
                    m_Achievements[i] = new Achievement(achievements[i]);
                }
            }

            /// <summary>
            /// Returns true if any achievement not yet achieved was pending or now passes its game
            /// check, after trying to unlock each of them. While an achievement stays pending,
            /// every call returns true again, which keeps Update asking Steam to store stats.
            /// </summary>
            public bool Check()
            {
                var achievementsAlreadyAchieved = false;

                foreach (var currAchievement in m_Achievements)
                {
                    if (currAchievement.achieved)
                        continue;

                    // Pending achievements skip the game check, which is only evaluated for ones
                    // not already pending.
                    if (currAchievement.pending || AchievementsLogic.CheckAchievement((AchievementsLogic.AchievementId) System.Enum.Parse(
                        typeof(AchievementsLogic.AchievementId), currAchievement.achievementId)))
                    {
                        UnblockAchievement(currAchievement);
                        achievementsAlreadyAchieved = true;
                    }
                }

                return achievementsAlreadyAchieved;
            }

            public void UnblockAchievement(AchievementsLogic.AchievementId achievementId)
            {
                var strId = achievementId.ToString();
                // An id with no matching definition is ignored.
                var achievement = System.Array.Find(m_Achievements,
                    currAchievement => currAchievement.achievementId == strId);

                if (achievement != null)
                {
                    UnblockAchievement(achievement);
                }
            }

            public void UnblockAchievement(Achievement achievement)
            {
                // An achievement accepted by Steam is not sent again this session.
                if (achievement.achieved)
                    return;

                // With Steam uninitialized the call is skipped and the achievement is marked
                // pending instead of achieved.
                achievement.achieved = SteamManager.Initialized &&
                                       SteamUserStats.SetAchievement(achievement.achievementId);
                achievement.pending = !achievement.achieved;
            }

            public void OnUserStatsReceived()
            {
                foreach (var currAchievement in m_Achievements)
                {
                    // On success, achieved takes Steam's stored state, so earlier unlocks are not
                    // sent again, and the name and description come from Steam's display
                    // attributes; on failure only a warning is logged.
                    bool ret = SteamUserStats.GetAchievement(currAchievement.achievementId, out currAchievement.achieved);
                    if (ret)
                    {
                        currAchievement.strName =
                            SteamUserStats.GetAchievementDisplayAttribute(currAchievement.achievementId, "name");
                        currAchievement.strDescription =
                            SteamUserStats.GetAchievementDisplayAttribute(currAchievement.achievementId, "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " +
                                         currAchievement.achievementId + "\nIs it registered in the Steam Partner site?");
                    }
                }
            }
        }

        /// <summary>
        /// Prefixes each message with a rich-text coloured tag for the Unity console.
        /// </summary>
        private static void LogMessage(string message)
        {
            Debug.Log("<color=#00ffe9>Steam Achievements</color>: " + message);
        }
    }
}
