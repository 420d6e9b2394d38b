// Stand-in for Steamworks.NET's value types that the game uses: ids, callback structs and enums.
namespace Steamworks
{
    /// <summary>An application id.</summary>
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }

        public static explicit operator uint(AppId_t that) { return that.m_AppId; }
    }

    /// <summary>A game id; for an application, its app id.</summary>
    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(ulong GameID) { m_GameID = GameID; }
        public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId & 0xFFFFFFul; }

        public AppId_t AppID() { return new AppId_t((uint)(m_GameID & 0xFFFFFFul)); }

        public static bool operator ==(CGameID x, CGameID y) { return x.m_GameID == y.m_GameID; }
        public static bool operator !=(CGameID x, CGameID y) { return !(x == y); }
        public static explicit operator ulong(CGameID that) { return that.m_GameID; }
        public override bool Equals(object other) { return other is CGameID id && this == id; }
        public override int GetHashCode() { return m_GameID.GetHashCode(); }
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public bool m_bGroupAchievement;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    /// <summary>
    /// Only two results are named; Steamworks.NET's EResult names many more, so other codes cast in
    /// show as bare numbers.
    /// </summary>
    public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }

    public enum EOverlayToStoreFlag { k_EOverlayToStoreFlag_None = 0, k_EOverlayToStoreFlag_AddToCart = 1, k_EOverlayToStoreFlag_AddToCartAndShow = 2 }
}
