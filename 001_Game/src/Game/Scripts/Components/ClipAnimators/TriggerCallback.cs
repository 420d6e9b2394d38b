/*
 * Carries one animation trigger's data: the frame index, the animation name, and fields for
 * string, int, bool, float and Vector3 values.
 */
using UnityEngine;

namespace Game.Scripts.Components.ClipAnimators
{
    public struct TriggerCallback
    {
        public int frameIndex;
        public string strValue;
        public int intValue;
        public bool boolValue;
        public float floatValue;
        public Vector3 vector3Value;
        public string animationName;
    }
}
