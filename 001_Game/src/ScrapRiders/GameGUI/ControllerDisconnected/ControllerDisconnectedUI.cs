/*
 * Pauses the game with a message when the active controller is about to disconnect, and resumes on
 * any button press. The object survives scene loads, registers with InputService in Start and then
 * hides itself. Activating it is the pause and deactivating it is the resume. _triggered keeps the
 * enable and disable calls Unity makes at startup from pausing or resuming anything.
 */
using DG.Tweening;
using Services.Audio;
using Services.Input;
using TMPro;
using UnityEngine;

namespace ScrapRiders.GameGUI.ControllerDisconnected
{
    public class ControllerDisconnectedUI : MonoBehaviour
    {
        private TMP_Text _notificationText;

        private float _previousTimeScale;

        private bool _triggered;

        private IInputLink _rawInputLink;

        private IInputLink InputLink
        {
            get
            {
                return _rawInputLink ??= InputService.RawInputLink;
            }
        }

        private void Awake()
        {
            var notificationTransform = transform.Find("NotificationText");

            _notificationText = notificationTransform.GetComponent<TMP_Text>();

            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            InputService.AddControllerPreDisConnectedListener(PreDisconnectionCallback);

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Ignored while the message is already up, or when the disconnecting controller is not the
        /// active one.
        /// </summary>
        private void PreDisconnectionCallback(ControllerStatusChangeParams changeParams)
        {
            if (gameObject.activeSelf)
            {
                return;
            }

            string activeControllerId = InputService.GetActiveController().id;

            if (changeParams.id != activeControllerId)
            {
                return;
            }

            _triggered = true;

            gameObject.SetActive(true);
        }

        private void OnEnable()
        {
            if (!_triggered)
            {
                return;
            }

            SetMessageText();

            _previousTimeScale = Time.timeScale;

            InputService.Disable();

            Time.timeScale = 0.0f;

            AudioService.PlaySound("AUDIO_Pause");

            InputLink.SetActiveState(isActive: false);
        }

        private void OnDisable()
        {
            if (!_triggered)
            {
                return;
            }

            AudioService.PlaySound("AUDIO_Resume");

            InputService.Enable();

            _triggered = false;

            // Time scale is 0 here, so SetUpdate(true) runs the delay on unscaled time; after 0.3
            // s the previous scale and the raw input link are restored.
            DOTween
                .Sequence()
                .AppendInterval(0.3f)
                .AppendCallback(() =>
                {
                    Time.timeScale = _previousTimeScale;

                    InputLink.SetActiveState(isActive: true);
                })
                .SetUpdate(true);
        }

        private void Update()
        {
            if (!_triggered)
            {
                return;
            }

            // Set every frame, so a time scale change made elsewhere lasts at most one frame while
            // the message shows.
            Time.timeScale = 0.0f;

            if (!InputLink.GetAnyButtonDown())
            {
                return;
            }

            gameObject.SetActive(false);
        }

        private void SetMessageText()
        {
            string message = LocalizationManager.GetLocalizedValue("ControllerDisconnectedMessage");

            // A lookup that returns its own key counts as missing, so the common table for the
            // current language is loaded and the lookup is repeated.
            if (message == "ControllerDisconnectedMessage")
            {
                LocalizationManager.LoadLocalizedText(GeneralSettings.currentLanguage + "_common");

                message = LocalizationManager.GetLocalizedValue("ControllerDisconnectedMessage");
            }

            _notificationText.text = message;
        }
    }
}
