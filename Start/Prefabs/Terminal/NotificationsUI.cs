using Game.Notifications;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Prefabs.Terminal
{
    /// <summary>
    /// The notifications' UI prefab that the terminal instantiates when no NotificationsManager is
    /// there: the important notification with its text and button labels, and five minor
    /// notifications (a text and an image each) waiting in the inactive recipient.
    /// </summary>
    public static class NotificationsUI
    {
        public static GameObject Prefab()
        {
            var root = new GameObject("NotificationsUI");
            root.AddComponent<Canvas>();
            var important = Child(root, "ImportantNotification");
            Child(important, "NotificationText").AddComponent<TextMeshProUGUI>();
            var notification = important.AddComponent<ImportantNotification>();
            notification.backLabel = Child(important, "BackLabel");
            notification.continueLabel = Child(important, "ContinueLabel");
            var minor = Child(root, "MinorNotifications");
            var collection = minor.AddComponent<MinorNotificationCollection>();
            collection._inactiveRecipient = Child(minor, "Inactive").transform;
            collection._activeRecipient = Child(minor, "Active").transform;
            for (int i = 0; i < 5; i++)
            {
                var one = Child(collection._inactiveRecipient.gameObject, "MinorNotification" + i);
                Child(one, "Text").AddComponent<TextMeshProUGUI>();
                Child(one, "Image").AddComponent<Image>();
                one.AddComponent<MinorNotification>();
                one.SetActive(false);
            }
            root.AddComponent<NotificationsManager>();
            EngineLoop.AddResource("NotificationsUI", root);
            return root;
        }
    }
}
