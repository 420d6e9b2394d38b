/*
 * Inherits from UI and adds the map actions: "OpenMap" as press and release properties and
 * "CloseMap" as a press property. Overriding Category to "Map" replaces whatever category the UI
 * base class reports.
 */
using Services.Input;
using Services.Input.Handlers;

namespace Services.InputService.Handlers
{
    public class Map : UI, IMapHandler
    {
        private const string MAP_CATEGORY = "Map";
        /// <summary>
        /// The USE name points at the "OpenMap" action, so useIsPressed* means opening the map.
        /// </summary>
        private const string USE = "OpenMap";
        private const string CLOSE = "CloseMap";
        
        public Map(IInputLink inputLink) : base(inputLink)
        {
        }

        public bool useIsPressedDown => InputLink.GetButtonDown(USE);
        public bool useIsPressedUp => InputLink.GetButtonUp(USE);
        /// <summary>
        /// True only in the frame "CloseMap" is pressed.
        /// </summary>
        public bool hideIsPressedDown => InputLink.GetButtonDown(CLOSE);
        
        protected override string Category => MAP_CATEGORY;
    }
}
