// Stand-in for Rewired's UserData: the input configuration (players, action categories, actions,
// the keyboard map and the digital axis behaviour), read from the JSON file that ships with the game.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Rewired.Data
{
    /// <summary>The input configuration that an InputManager loads into ReInput.</summary>
    public class UserData
    {
        [JsonInclude] internal List<PlayerEntry> players = new List<PlayerEntry>();
        [JsonInclude] internal List<InputCategory> categories = new List<InputCategory>();
        [JsonInclude] internal List<InputAction> actions = new List<InputAction>();
        [JsonInclude] internal List<KeyBinding> keyboardMap = new List<KeyBinding>();
        [JsonInclude] internal float digitalAxisSensitivity = 3f;
        [JsonInclude] internal float digitalAxisGravity = 3f;
        [JsonInclude] internal bool digitalAxisSnap = true;

        internal static UserData FromJson(string json)
        {
            return JsonSerializer.Deserialize<UserData>(json, new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip, Converters = { new JsonStringEnumConverter() } });
        }

        internal class PlayerEntry
        {
            [JsonInclude] internal int id;
            [JsonInclude] internal string name;
            [JsonInclude] internal bool assignKeyboard;
            [JsonInclude] internal bool assignJoysticks;
        }

        /// <summary>The keys that drive one action: positive keys give +1, negative keys -1.</summary>
        internal class KeyBinding
        {
            [JsonInclude] internal int actionId;
            [JsonInclude] internal List<string> positive = new List<string>();
            [JsonInclude] internal List<string> negative = new List<string>();
        }
    }
}
