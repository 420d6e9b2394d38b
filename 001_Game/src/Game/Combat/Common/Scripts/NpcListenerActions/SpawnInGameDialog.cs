/*
 * Shows a localized in-game dialog above the target NPC's sprite once, after the NPC has sent
 * listenedMessage and scene localization has loaded, in whichever order those arrive. Both paths
 * lead into SpawnDialog, which spawns only when all its guards pass, then drops the localization
 * listener and, through the base class, may stop listening to the NPC. Assigning Target moves the
 * listeners to the new NPC.
 */
using Game.Combat.DialogBox.Scripts;
using static Game.Combat.Selectors.Pools.InGameDialogBox;
using NonPlayableCharacters;
using Outriders.Events;
using UnityEngine;
using static NonPlayableCharacters.NpcFSM;
using Event = Outriders.Events.Event;

namespace Game.Combat.Common.Scripts.NpcListenerActions
{
    public class SpawnInGameDialog : NpcListenerAction, INpcListenerAction
    {
        public string textKey;
        public float dialogSeconds = 2f;
        public InGameDialogBox.VignetteMode vignetteMode;
        public InGameDialogBox.SortingMode sortingMode;
        public InGameDialogBox.ContainerSizeBehaviour sizeBehaviour;

        private bool _messageReceived;
        private bool _alreadyTriggered;

        public NpcFSM Target
        {
            get => _target;
            // Listeners are removed before the swap so the old NPC no longer drives this dialog.
            set
            {
                RemoveListeners();
                _target = value;
                AddListeners();
            }
        }
        
        void Awake()
        {
            if (!_target) return;
            
            // Removing first avoids registering the same callbacks twice if Target was already
            // assigned.
            RemoveListeners();
            AddListeners();
        }
        
        private void RemoveListeners()
        {
            EventQueue.instance.RemoveListener("Scene_Localized_Labels_Loaded", OnSceneLocalizationDone);
            StopTargetListener(OnMessage);
        }
        
        private void AddListeners()
        {
            StartTargetListener(OnMessage);
            
            // When the localization event was already notified, SpawnDialog is tried now; it
            // returns early until the NPC message has arrived.
            if (EventQueue.instance.IsEventAlreadyNotified("Scene_Localized_Labels_Loaded"))
            {
                SpawnDialog();
            }
            else
            {
                EventQueue.instance.AddListener("Scene_Localized_Labels_Loaded", OnSceneLocalizationDone, false);
            }
        }

        private void OnSceneLocalizationDone(Event eventData)
        {
            SpawnDialog();
        }

        private void OnMessage(string key)
        {
            if (!ShouldEventBeHandled(key)) return;
            
            _messageReceived = true;
            SpawnDialog();
        }

        private void SpawnDialog()
        {
            // Guard order: once only, localization loaded, message received. Example: the message
            // arrives before localization, so OnMessage sets the flag, this returns at the loaded
            // check, and the later OnSceneLocalizationDone call spawns the dialog.
            if (_alreadyTriggered) return;
            if (!LocalizationLoader.IsLoaded) return;
            if (!_messageReceived) return;
            
            if (textKey == string.Empty)
            {
                PrintNotValidKeyError();
                return;
            }
        
            var textToShow = LocalizationManager.GetLocalizedValue(textKey);
            // A lookup that returns the key itself is treated as a missing translation.
            if (textToShow == textKey)
            {
                PrintNotValidKeyError();
                return;
            }
            
            InGameDialog.SpawnDialogFor(_target.SpriteRenderer.transform, textToShow, dialogSeconds, sortingMode, vignetteMode, sizeBehaviour);

            // Set only after a successful spawn, so later messages or localization events do
            // nothing.
            _alreadyTriggered = true;

            EventQueue.instance.RemoveListener("Scene_Localized_Labels_Loaded", OnSceneLocalizationDone);
        
            OnActionExecuted(OnMessage);
        }

        private bool ShouldEventBeHandled(string eventKey)
        {
            return eventKey == listenedMessage;
        }

        private void PrintNotValidKeyError()
        {
            Debug.LogError($"Unable to execute {GetType().Name} in {name} game object without a valid text key configured, key value: {textKey}");
        }
    }
}
