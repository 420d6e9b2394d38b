// Stand-in for Rewired's HardwareJoystickMap: the asset that names a joystick model by its GUID.
using System;
using UnityEngine;

namespace Rewired.Data.Mapping
{
    /// <summary>A joystick model, known by its hardware GUID.</summary>
    public class HardwareJoystickMap : ScriptableObject
    {
        [SerializeField] string guid;

        public Guid Guid { get { return string.IsNullOrEmpty(guid) ? Guid.Empty : new Guid(guid); } }
    }
}
