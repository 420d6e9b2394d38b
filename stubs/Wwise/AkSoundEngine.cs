// Stand-in for the Wwise sound engine's AkSoundEngine: posted events get fresh playing ids and are
// kept until stopped; RTPC values are kept globally (no game object) and per game object and read
// back. No sound is played.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The sound engine: events, playing ids and RTPC values.</summary>
public static class AkSoundEngine
{
    public const uint AK_INVALID_PLAYING_ID = 0;

    static uint _lastPlayingId;
    static readonly Dictionary<uint, KeyValuePair<string, GameObject>> _playing = new Dictionary<uint, KeyValuePair<string, GameObject>>();
    static readonly Dictionary<string, float> _globalRtpc = new Dictionary<string, float>();
    static readonly Dictionary<KeyValuePair<string, GameObject>, float> _objectRtpc = new Dictionary<KeyValuePair<string, GameObject>, float>();

    /// <summary>Posts an event on a game object and returns its new playing id, or 0 when it cannot play.</summary>
    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
    {
        if (string.IsNullOrEmpty(in_pszEventName) || in_gameObjectID == null) return AK_INVALID_PLAYING_ID;
        var id = ++_lastPlayingId;
        _playing[id] = new KeyValuePair<string, GameObject>(in_pszEventName, in_gameObjectID);
        return id;
    }

    /// <summary>Stops the event playing under the id.</summary>
    public static void StopPlayingID(uint in_playingID)
    {
        _playing.Remove(in_playingID);
    }

    /// <summary>Sets an RTPC on the game object, or globally when the game object is null.</summary>
    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value, GameObject in_gameObjectID)
    {
        if (string.IsNullOrEmpty(in_pszRtpcName)) return AKRESULT.AK_InvalidParameter;
        if (in_gameObjectID == null) _globalRtpc[in_pszRtpcName] = in_value;
        else _objectRtpc[new KeyValuePair<string, GameObject>(in_pszRtpcName, in_gameObjectID)] = in_value;
        return AKRESULT.AK_Success;
    }

    /// <summary>
    /// Reads an RTPC in the scope that io_rValueType asks (0 default, 1 global, 2 game object, 3
    /// playing id): the game object's value where set and asked for, else the global one; io_rValueType
    /// tells the scope found (4 when no value was set, with AK_Fail).
    /// </summary>
    public static AKRESULT GetRTPCValue(string in_pszRtpcName, GameObject in_gameObjectID, uint in_playingID, out float out_rValue, ref int io_rValueType)
    {
        if (io_rValueType != 1 && in_gameObjectID != null
            && _objectRtpc.TryGetValue(new KeyValuePair<string, GameObject>(in_pszRtpcName, in_gameObjectID), out out_rValue))
        {
            io_rValueType = 2;
            return AKRESULT.AK_Success;
        }
        if (_globalRtpc.TryGetValue(in_pszRtpcName, out out_rValue))
        {
            io_rValueType = 1;
            return AKRESULT.AK_Success;
        }
        io_rValueType = 4;
        return AKRESULT.AK_Fail;
    }
}

/// <summary>The result codes of the sound engine's calls.</summary>
public enum AKRESULT { AK_NotImplemented = 0, AK_Success = 1, AK_Fail = 2, AK_InvalidParameter = 31 }
