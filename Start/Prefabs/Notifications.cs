using Game.Notifications;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The notifications' canvas that NotificationsManager finds its views under: the
    /// "ImportantNotification" (its text and its back and continue labels) and the
    /// "MinorNotifications" collection with five notifications (text and "Image") waiting in its
    /// inactive recipient, active until their first show finds their text and image. The manager keeps the first one across scenes.
    /// </summary>
    public static class Notifications
    {
        public static GameObject Build()
        {
            var ui = new GameObject("NotificationsUI");
            ui.AddComponent<Canvas>();
            var important = Child(ui, "ImportantNotification");
            Child(important, "NotificationText").AddComponent<TextMeshProUGUI>();
            var view = important.AddComponent<ImportantNotification>();
            view.backLabel = Child(important, "BackLabel");
            view.continueLabel = Child(important, "ContinueLabel");
            var minor = Child(ui, "MinorNotifications");
            var collection = minor.AddComponent<MinorNotificationCollection>();
            collection._activeRecipient = Child(minor, "Active").transform;
            collection._inactiveRecipient = Child(minor, "Inactive").transform;
            for (int i = 0; i < 5; i++)
            {
                var notification = Child(collection._inactiveRecipient.gameObject, "MinorNotification");
                Child(notification, "Text").AddComponent<TextMeshProUGUI>();
                Child(notification, "Image").AddComponent<Image>();
                notification.AddComponent<MinorNotification>();
            }
            ui.AddComponent<NotificationsManager>();
            return ui;
        }
    }
}
