/*
 * Localizes the label once the "Terminal:Loaded" event has fired, either at once in Awake or when
 * the event arrives, and again on every enable.
 */
using Outriders.Events;

namespace Game.Terminal
{
    public class LocalizedLabel : Game.Scripts.Components.LocalizedLabel
    {
        private void Awake()
        {
            if (EventQueue.instance.IsEventAlreadyNotified("Terminal:Loaded"))
            {
                LocalizeText();
                return;
            }

            EventQueue.instance.AddListener("Terminal:Loaded", _ => { LocalizeText(); });
        }

        private void OnEnable()
        {
            LocalizeText();
        }
    }
}
