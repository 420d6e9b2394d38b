// Stand-in for Rewired's Dev attributes and ActionIdProperty: the marks that the generated
// constants (RewiredConsts) and inspector fields carry, holding the names they give.
using System;
using UnityEngine;

namespace Rewired.Dev
{
    /// <summary>Marks an action id constant with its category and descriptive name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName { get; set; }
        public string friendlyName { get; set; }
    }

    /// <summary>Marks a player id constant with the player's name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PlayerIdFieldInfoAttribute : Attribute
    {
        public string friendlyName { get; set; }
    }
}

namespace Rewired
{
    /// <summary>Marks an int field as an action id chosen from the constants of a class.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdPropertyAttribute : PropertyAttribute
    {
        public Type Type { get; }

        public ActionIdPropertyAttribute(Type type) { Type = type; }
    }
}
