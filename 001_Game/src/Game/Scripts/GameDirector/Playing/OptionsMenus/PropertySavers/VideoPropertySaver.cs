/*
 * Maps the vsync and full-screen video settings to option-selector indexes. GetValue reports 0
 * when a setting is enabled and 1 when it is disabled. Save turns an index back into a flag for
 * GamePropertiesInitializer. Any other parameter gets an empty string from GetValue and is ignored
 * by Save.
 */
using Game.Initialization;
using Game.Scripts.GameDirector.Playing.OptionsMenus.Elements;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.PropertySavers
{
    public class VideoPropertySaver : PropertySaver
    {
        private const int ENABLED_OPTION_INDEX = 0;
        private const int DISABLED_OPTION_INDEX = 1;
        
        public override object GetValue()
        {
            switch (referencingParameter)
            {
                case GameParameter.VIDEO_VSYNC_ENABLED:
                    return GamePropertiesInitializer.GetVsyncIsEnabled() ? ENABLED_OPTION_INDEX : DISABLED_OPTION_INDEX;
                case GameParameter.VIDEO_FULL_SCREEN:
                    return GamePropertiesInitializer.GetFullScreenModeIsEnabled() ? ENABLED_OPTION_INDEX : DISABLED_OPTION_INDEX;
                default: return string.Empty;
            }
        }

        public override void Save(object value)
        {
            // The value must be an int index.
            bool isEnabled = (int)value == ENABLED_OPTION_INDEX;

            switch (referencingParameter)
            {
                case GameParameter.VIDEO_VSYNC_ENABLED:
                    GamePropertiesInitializer.SetVsyncEnabled(isEnabled, true);
                    break;
                case GameParameter.VIDEO_FULL_SCREEN:
                    GamePropertiesInitializer.SetFullScreenEnabledMode(isEnabled, true);
                    break;
            }
        }
    }
}
