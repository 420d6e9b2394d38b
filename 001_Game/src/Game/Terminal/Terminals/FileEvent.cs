/*
 * Serializable action run when a terminal file opens, chosen by an enum key that maps to a handler
 * taking the string and int arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Outriders.Events;

namespace Game.Terminal.Terminals
{
    [Serializable]
    public class FileEvent
    {
        protected enum FileEventKey
        {
            SetStoryStep,
            LaunchNotification,
            Notify
        }

        /// <summary>
        /// Every FileEventKey has an entry, so the lookup in Trigger finds each of the three keys.
        /// </summary>
        private static readonly Dictionary<FileEventKey, Action<string, int>> eventKeys =
            new Dictionary<FileEventKey, Action<string, int>>
            {
                {
                    FileEventKey.SetStoryStep, (strParam, intParam) =>
                    {
                        // Sets the named story step to the int value and saves at once; the int
                        // argument is unused by the other two handlers.
                        StoryStepManager.instance.SetStoryStep(strParam, intParam);
                        SaveLoadManager.SaveCurrentStatusToFile();
                    }
                },
                {
                    FileEventKey.LaunchNotification, (strParam, intParam) =>
                    {
                        var localizedText = LocalizationManager.GetLocalizedValue(strParam);
                        // The string argument is a localization key; the text is shown as a minor
                        // notification with the default icon and font size 12.
                        Notifications.NotificationsManager.instance.LaunchMinorNotification(localizedText, "", 12f);
                    }
                },
                {FileEventKey.Notify, (strParam, intParam) => { EventQueue.instance.NotifyEvent(strParam); }}
            };

        [SerializeField] private bool enabled = true;
        [SerializeField] protected FileEventKey eventValue;
        [SerializeField] protected string strArgument;
        [SerializeField] protected int intArgument;

        private bool CanBeTriggered()
        {
            return enabled;
        }

        public void Trigger()
        {
            // Disabled events are skipped without error.
            if (!CanBeTriggered())
                return;
            eventKeys[eventValue].Invoke(strArgument, intArgument);
        }
    }
}
