using System;

namespace Assets.Game.Terminal.States.EmailScreen
{
    /// <summary>
    /// One email as the terminal shows it: its header and body text.
    /// </summary>
    [Serializable]
    public class Email
    {
        public string subject;
        public string from;
        public string to;
        public string text;
    }
}
