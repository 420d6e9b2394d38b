using System;
using UnityEngine;

namespace Game.Scripts.Components
{
    /// <summary>
    /// Holds a serialized unique identifier that can be regenerated from the context menu.
    /// </summary>
    public class UniqueID : MonoBehaviour
    {
        /// <summary>
        /// A new GUID is generated when the component is created; the serialized value then keeps
        /// it stable across loads.
        /// </summary>
        [SerializeField]
        private string m_ID = Guid.NewGuid().ToString();

        public string value => m_ID;

        [ContextMenu("Generate new ID")]
        private void RegenerateGUID()
        {
            m_ID = Guid.NewGuid().ToString();
        }
    }
}
