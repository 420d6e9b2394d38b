/*
 * Builds Email values either by parsing a TextAsset's JSON with JsonUtility or by looking up four
 * localized strings for an email name.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Game.Terminal.States.EmailScreen
{
    public static class EmailFileParser
    {
        public static Email Parse(TextAsset textFile)
        {
            return JsonUtility.FromJson<Email>(textFile.text);
        }

        public static Email Parse(string name)
        {
            return new Email()
            {
                subject = LocalizedValue(name, "subject"),
                from = LocalizedValue(name, "from"),
                to = LocalizedValue(name, "to"),
                text = LocalizedValue(name, "text")
            };
        }

        /// <summary>
        /// Keys join the name and the field with an underscore: name "intro" and key "subject" give
        /// "intro_subject".
        /// </summary>
        private static string LocalizedValue(string prefix, string key)
        {
            return LocalizationManager.GetLocalizedValue(prefix + "_" + key);
        }
    }
}
