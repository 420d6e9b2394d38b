using System;
using UnityEngine;

namespace Game.Combat.Player.AnimationTriggers
{
    /// <summary>
    /// One trigger an attack runs on a frame of its clip: its kind, and the values that kind reads.
    /// </summary>
    [Serializable]
    public class AnimationTrigger
    {
        public int frame;
        public TriggerType type;
        public string colliderName;
        public bool boolValue;
        public float floatValue;
        public string stringValue;
        public Vector3 vector3Value;
    }
}
