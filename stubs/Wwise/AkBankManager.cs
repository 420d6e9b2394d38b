// Stand-in for the Wwise integration's AkBankManager: the sound banks loaded, each counted by how
// many times it was asked for.
using System.Collections.Generic;

/// <summary>Loads sound banks by name, once each, counting the requests.</summary>
public static class AkBankManager
{
    static readonly Dictionary<string, int> _banks = new Dictionary<string, int>();

    public static void LoadBank(string name, bool decodeBank, bool saveDecodedBank)
    {
        _banks.TryGetValue(name, out var count);
        _banks[name] = count + 1;
    }
}
