// Stand-in for the Wwise integration's AK.Wwise.Event: a reference to a Wwise event by name, as
// the inspector sets it.
using System;
using UnityEngine;

namespace AK.Wwise
{
    /// <summary>A Wwise event; valid when it names one.</summary>
    [Serializable]
    public class Event
    {
        [SerializeField] string name;

        public Event() { }

        /// <summary>Stand-in only: an event naming the Wwise event, as the inspector would set it.</summary>
        public Event(string name) { this.name = name; }

        public string Name { get { return name ?? string.Empty; } }

        public bool IsValid() { return !string.IsNullOrEmpty(name); }
    }
}
