// Stand-in for Steamworks.NET's SteamAPI and the interfaces the game calls (SteamUtils,
// SteamUserStats, SteamFriends): Steam is not running here, so Init answers false and every
// interface call throws as it does while Steam is not initialized.
using System;

namespace Steamworks
{
    /// <summary>Starting the Steam API: Steam is not running, so it never starts.</summary>
    public static class SteamAPI
    {
        /// <summary>False: the Steam client is not running.</summary>
        public static bool Init() { return false; }

        /// <summary>What every interface call does first while Steam is not initialized.</summary>
        internal static void TestIfAvailableClient()
        {
            throw new InvalidOperationException("Steamworks is not initialized.");
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() { SteamAPI.TestIfAvailableClient(); return default; }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() { SteamAPI.TestIfAvailableClient(); return false; }
        public static bool StoreStats() { SteamAPI.TestIfAvailableClient(); return false; }
        public static bool SetAchievement(string pchName) { SteamAPI.TestIfAvailableClient(); return false; }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            SteamAPI.TestIfAvailableClient();
            return false;
        }

        public static string GetAchievementDisplayAttribute(string pchName, string pchKey) { SteamAPI.TestIfAvailableClient(); return null; }
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag) { SteamAPI.TestIfAvailableClient(); }
    }
}
