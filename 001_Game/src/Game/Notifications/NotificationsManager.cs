using System;
using UnityEngine;

namespace Game.Notifications
{
    /// <summary>
    /// Singleton to manage the notifications
    /// </summary>
    public class NotificationsManager : MonoBehaviour
    {
        public static NotificationsManager instance;

        /// <summary>
        /// Notification to show important things, like subtitles, big texts, encyclopedia entries
        /// </summary>
        private ImportantNotification _importantNotification;
        
        /// <summary>
        /// Collection of the minor notifications which will appear when the game is shown
        /// Due to recycling the elements can't be bigger than 5, if the game shows more than 5 at once
        /// nothing is shown
        /// It has been preferred to the alternative of wait until all the notifications have finish to show
        /// the next one, to avoid loosing the minor notifications in cut-scenes.
        /// </summary>
        private MinorNotificationCollection _minorNotificationCollection;


#region INITIALIZATION
        
        /// <summary>
        /// Destroys this script if it is not the only instance in the scene
        /// </summary>
        private void Awake()
        {
            // A second manager, for example from reloading a scene that contains one, destroys
            // itself at once so the persistent instance keeps its views.
            if (instance != null)
            {
                Debug.Log("[NOTIFICATIONS_UI] An instance already present in the scene, deleting it");
                // DestroyImmediate runs before InitializeViews, so the duplicate never finds its
                // children or touches the shared instance.
                DestroyImmediate(gameObject);
                return;
            }

            Debug.Log("[NOTIFICATIONS_UI] Creating a NotificationsUI instance");
            instance = this;
            InitializeViews();
            DontDestroyOnLoad(gameObject);
        }
        
        private void InitializeViews()
        {
            // Child names "ImportantNotification" and "MinorNotifications" must exist under this
            // object, otherwise Find returns null and this throws.
            _importantNotification = transform.Find("ImportantNotification").GetComponent<ImportantNotification>();
            // The important notification starts hidden, so nothing shows until
            // LaunchImportantNotification.
            _importantNotification.Hide();

            _minorNotificationCollection = transform.Find("MinorNotifications").GetComponent<MinorNotificationCollection>();
        }

#endregion
        
        
        public void LaunchMinorNotification(string notificationText, string pictureId = "", float fontSize = 12)
        {
            var text = notificationText;

            _minorNotificationCollection.TriggerOneWith(text, pictureId, fontSize);
        }

        public void LaunchMinorNotification(string notificationText, Sprite spriteId)
        {
            var text = notificationText;

            _minorNotificationCollection.TriggerOneWith(text, spriteId);
        }

        public void LaunchImportantNotification(string notificationText, Action onClose = null, ImportantNotification.ButtonLabel buttonLabel = ImportantNotification.ButtonLabel.Back)
        {
            var text = notificationText;

            _importantNotification.Show(text, onClose, buttonLabel);
        }
    }
}
