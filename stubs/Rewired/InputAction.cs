// Stand-in for Rewired's InputAction and InputCategory: an action and an action category of the
// input configuration, with their ids, names and types.
using System.Text.Json.Serialization;

namespace Rewired
{
    /// <summary>An action of the configuration: a button or an axis in a category.</summary>
    public class InputAction
    {
        [JsonInclude] public int id { get; internal set; }
        [JsonInclude] public string name { get; internal set; }
        [JsonInclude] public string descriptiveName { get; internal set; }
        [JsonInclude] public int categoryId { get; internal set; }
        [JsonInclude] public InputActionType type { get; internal set; }
    }

    /// <summary>An action category; its maps share its id.</summary>
    public class InputCategory
    {
        [JsonInclude] public int id { get; internal set; }
        [JsonInclude] public string name { get; internal set; }
        [JsonInclude] public string descriptiveName { get; internal set; }
    }

    public enum InputActionType { Axis = 0, Button = 1 }
}
