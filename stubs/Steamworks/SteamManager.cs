// Stand-in for Steamworks.NET's SteamManager: the object that starts the Steam API once and tells
// whether it started. It is made on first use; here SteamAPI.Init fails (Steam is not running), so
// Initialized is false and the game takes its path without Steam.
using Steamworks;
using UnityEngine;

/// <summary>Starts the Steam API on first use and keeps whether it started.</summary>
[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    static SteamManager _instance;
    bool _initialized;

    static SteamManager Instance
    {
        get { return _instance != null ? _instance : new GameObject("SteamManager").AddComponent<SteamManager>(); }
    }

    /// <summary>Whether the Steam API started.</summary>
    public static bool Initialized { get { return Instance._initialized; } }

    void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        _initialized = SteamAPI.Init();
        if (!_initialized) Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed: Steam is not running.", this);
    }
}
