/*
 * Recycles a fixed set of minor notification objects by moving them between two parent transforms:
 * free ones sit under _inactiveRecipient and shown ones under _activeRecipient. Each trigger first
 * reclaims hidden notifications still parented as active. It then takes the first free child,
 * shows it and moves it to the active parent. Notifications report back through OnClose to return
 * to the free parent.
 */
using UnityEngine;

namespace Game.Notifications
{
    /// <summary>
    /// Main class to manage and activate the minor notifications
    /// Main class to launch minor/subtle notifications
    /// </summary>
    public class MinorNotificationCollection : MonoBehaviour, IMinorNotificationFlowHandler
    {
        private MinorNotification[] minorNotifications;

        public Transform _inactiveRecipient;
        public Transform _activeRecipient;

        private void Start()
        {
            // Includes inactive children so hidden notifications are found too.
            this.minorNotifications = GetComponentsInChildren<MinorNotification>(true);

            // Only notifications already under the free parent at start are configured with this
            // handler.
            for (var i = (_inactiveRecipient.childCount - 1); i >= 0; i--)
            {
                _inactiveRecipient.GetChild(i).GetComponent<MinorNotification>().Configure(this);
            }
        }

        public void TriggerOneWith (string text, string pictureId = "", float fontSize = 12)
        {
            CheckActiveAndInactive();

            // With no free notification the request is dropped, not queued.
            if (_inactiveRecipient.childCount == 0)
            {
                Debug.LogWarning("Too many minor notifications at the same time, something seems wrong, 5 max");
                return;
            }
            
            Transform notification = _inactiveRecipient.GetChild(0);

            notification.GetComponent<MinorNotification>().Show(text, pictureId, fontSize);

            // Moving it out of the free parent keeps the next call from picking the same object.
            notification.transform.SetParent(_activeRecipient);
        }

        public void TriggerOneWith(string text, Sprite spriteId)
        {
            CheckActiveAndInactive();

            if (_inactiveRecipient.childCount == 0)
            {
                Debug.LogWarning("Too many minor notifications at the same time, something seems wrong, 5 max");
                return;
            }
            
            Transform notification = _inactiveRecipient.GetChild(0);

            notification.GetComponent<MinorNotification>().Show(text, spriteId);

            notification.transform.SetParent(_activeRecipient);
        }

        private void CheckActiveAndInactive()
        {
            for (int i = 0; i < minorNotifications.Length; i++)
            {
                // Catches notifications that were hidden without OnClose returning them.
                if (!minorNotifications[i].gameObject.activeSelf && minorNotifications[i].transform.parent == _activeRecipient)
                {
                    minorNotifications[i].transform.SetParent(_inactiveRecipient);
                }
            }
        }
    
        public void OnClose(MinorNotification minorNotification)
        {
            minorNotification.transform.SetParent(_inactiveRecipient);
        }
    }
}
