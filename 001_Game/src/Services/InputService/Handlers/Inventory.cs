/*
 * Provides the inventory actions Use, Combine and Cancel as press-this-frame properties on the
 * input link, under the "Inventory" category. Enable and Disable toggle the inherited _enabled
 * flag, and Disable also writes a log line.
 */
using Services.Input;
using UnityEngine;

namespace Services.InputService.Handlers
{
    public class Inventory : BaseInputHandler, IInventoryHandler
    {
        public Inventory(IInputLink inputLink) : base(inputLink)
        {
        }

        public void Enable()
        {
            _enabled = true;
        }
        /// <summary>
        /// Logs on every call, then clears the inherited flag. The input link's categories are left
        /// unchanged.
        /// </summary>
        public void Disable()
        {
            Debug.Log("DISABLE INVENTORY INPUT!");
            _enabled = false;
        }

        /// <summary>
        /// Each property is true only in the frame its action is pressed, and it queries the link
        /// again on every read.
        /// </summary>
        public bool useIsPressedDown => InputLink.GetButtonDown(USE);
        public bool combineIsPressedDown => InputLink.GetButtonDown(COMBINE);
        public bool cancelIsPressedDown => InputLink.GetButtonDown(CANCEL);

        private const string USE = "Use";
        private const string COMBINE = "Combine";
        private const string CANCEL = "Cancel";
        public const string CATEGORY = "Inventory";

        protected override string Category => CATEGORY;
    }
}
