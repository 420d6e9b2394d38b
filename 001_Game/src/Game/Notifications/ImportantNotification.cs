/*
 * Shows a modal text notification with one button prompt, Back or Continue, and closes it when the
 * matching UI input is released. Show stores the label, toggles the matching label object,
 * activates the panel, sets the text and posts OPEN_EVENT. On close, CLOSE_EVENT is posted, the
 * panel is hidden, and any callback passed to Show runs once.
 */
using Outriders.Events;
using Services.Input;
using Services.Input.Handlers;
using UnityEngine;
using TMPro;
using System;

namespace Game.Notifications
{
    public class ImportantNotification : MonoBehaviour
    {
        public const string OPEN_EVENT = "IMPORTANT_NOTIFICATION_TRIGGERED";
        public const string CLOSE_EVENT = "closedImportantNotification";

        public enum ButtonLabel { Back, Continue }

        public GameObject backLabel;
        public GameObject continueLabel;

        private IUIHandler _input;
        private Action _onClose;

        public TMP_Text _notificationText;
        /// <summary>
        /// Falls back to finding the child named NotificationText when the serialized field is
        /// unassigned or destroyed; if that child is missing, GetComponent is called on null and
        /// throws.
        /// </summary>
        private TMP_Text notificationText
        {
            get
            {
                if(!_notificationText)
                {
                    _notificationText = transform.Find("NotificationText")
                        .GetComponent<TMP_Text>();
                }
                return _notificationText;
            }
        }
        
        private ButtonLabel _shownLabel;
        
        private void Start()
        {
            Initialize();
        }

        private void Initialize()
        {
            _input = InputService.HandlerForUI;
        }
        
        private void Update()
        {
            // At most one branch can match because _shownLabel holds a single value: Back closes
            // on cancel release, Continue on submit release.
            if (_shownLabel == ButtonLabel.Back && _input.cancelIsPressedUp)
            {
                OnClosed();
            }

            if (_shownLabel == ButtonLabel.Continue && _input.submitIsPressedUp)
            {
                OnClosed();
            }
        }

        public void Show(string text, Action onClose, ButtonLabel buttonLabel = ButtonLabel.Back)
        {
            _onClose = onClose;
            Show(text, buttonLabel );
        }

        /// <summary>
        /// Leaves any callback stored by an earlier Show in place, so it still runs on the next
        /// close.
        /// </summary>
        public void Show(string text, ButtonLabel buttonLabel = ButtonLabel.Back)
        {
            // Re-reads the UI handler on every Show, so the panel polls whatever handler
            // InputService exposes at that moment.
            Initialize();

            _shownLabel = buttonLabel;

            ShowLabel();
            
            gameObject.SetActive(true);

            notificationText.text = text;
            EventQueue.instance.NotifyEvent(OPEN_EVENT);
        }

        private void ShowLabel()
        {
            backLabel.SetActive(_shownLabel == ButtonLabel.Back);
            continueLabel.SetActive(_shownLabel == ButtonLabel.Continue);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnClosed()
        {
            EventQueue.instance.NotifyEvent(CLOSE_EVENT);
            Hide();
            _onClose?.Invoke();
            // Clearing after the call makes each stored callback fire at most once.
            _onClose = null;
        }
    }
}
