/*
 * Reads and saves a game parameter as an audio setting through GamePropertiesInitializer.
 */
using Game.Initialization;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.Elements
{
    public class AudioPropertySaver : PropertySaver
    {
        public override object GetValue()
        {
            return GamePropertiesInitializer.GetAudioParameterValue(referencingParameter);
        }

        public override void Save(object value)
        {
            // The value is unboxed to float, so it must be a boxed float.
            GamePropertiesInitializer.SetAudioParameter(referencingParameter, (float)value, true);
        }
    }
}
