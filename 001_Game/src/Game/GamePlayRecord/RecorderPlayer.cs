/*
 * Drives replay of a recorded session, loaded from a linked TextAsset or assigned in code. Each of
 * the eight input handlers gets its own RecordedInputLink over that session. On every fixed step,
 * all links advance to the same frame counter and recorded UI selections are re-applied. The
 * player also seeds Unity's random generator and forces Time.timeScale.
 */
using System.Collections.Generic;
using Services.Input;
using Services.InputService.Handlers;
using UnityEngine;
using UnityEngine.EventSystems;
using UI = Services.Input.Handlers.UI;

namespace Game.GamePlayRecord
{
    public class RecorderPlayer: MonoBehaviour
    {
        public TextAsset recordedGamePlayFile;
        private RecordedGameplaySession _recordedInput;
        /// <summary>
        /// Counts fixed steps since replay began; the first FixedUpdate replays frame 0.
        /// </summary>
        public int _frameCount = 0;
        private readonly List<RecordedInputLink> _recordedInputLinks = new List<RecordedInputLink>(8);
        /// <summary>
        /// Example: with lastFrame 120 this stays true until 121 fixed steps have run.
        /// </summary>
        public bool ThereIsStillPendingInputs => _frameCount <= _recordedInput.lastFrame;
        public int timeScale = 1;

        public RecordedGameplaySession recordedInput
        {
            get => _recordedInput;
            set
            {
                if (value == null)
                {
                    return;
                }
                // we override a "null" reference to the TextAsset recordedGamePlayFile, in this way we just ignore the serialized
                // recordedGamePlayFile field and the recordedInput (already processed internally in the setter)
                recordedGamePlayFile = null;
                _recordedInput = value;
                gameObject.SetActive(true);
            }
        } 
        private void Awake()
        {
            if (!recordedGamePlayFile)
            {
                Debug.Log($"[RECORDED GAMEPLAY PLAYER] No recorded gameplay linked, stopping and disabling {name}");
                gameObject.SetActive(false);
                return;
            }
            // Only the asset's name is used: the session is read from that name plus .json in the
            // recordings folder, not from the asset's text.
            _recordedInput = RecordedGameplaySession.FromName(recordedGamePlayFile.name);
            // A fixed seed makes Random sequences repeat between replays, so recorded input meets
            // the same random outcomes.
            UnityEngine.Random.InitState(123);
        }
        
        private void OnEnable()
        {
            Debug.Log($"[RECORDED GAMEPLAY PLAYER] ENABLING recorded gameplay player {name}");
        }

        private void OnDisable()
        {
            Debug.Log($"[RECORDED GAMEPLAY PLAYER] DISABLING recorded gameplay player {name}");
        }

        private void Start()
        {
            if (_recordedInput == null)
            {
                return;
            }

            // Each link sits at the index of its Add call, so each Add must stay paired with its
            // Override. All links share one session but keep separate frame counters.
            _recordedInputLinks.Add(new RecordedInputLink(_recordedInput));
            ((ExplorationHandler) InputService.HandlerForExploration).OverrideInputLink(_recordedInputLinks[0]);
            
            _recordedInputLinks.Add(new RecordedInputLink(_recordedInput));
            ((InteractionHandler) InputService.HandlerForInteraction).OverrideInputLink(_recordedInputLinks[1]);
            
            _recordedInputLinks.Add(new RecordedInputLink(_recordedInput));
            InputService.HandlerForChoice.OverrideInputLink(_recordedInputLinks[2]);
            
            _recordedInputLinks.Add(new RecordedInputLink(_recordedInput));
            InputService.HandlerForCombat.OverrideInputLink(_recordedInputLinks[3]);
            
            _recordedInputLinks.Add(new RecordedInputLink(_recordedInput));
            ((Inventory) InputService.HandlerForInventory).OverrideInputLink(_recordedInputLinks[4]);
            
            _recordedInputLinks.Add(new RecordedInputLink(_recordedInput));
            InputService.HandlerForDirector.OverrideInputLink(_recordedInputLinks[5]);
            
            _recordedInputLinks.Add(new RecordedInputLink(_recordedInput));
            InputService.HandlerForGunFight.OverrideInputLink(_recordedInputLinks[6]);
            
            _recordedInputLinks.Add(new RecordedInputLink(_recordedInput));
            ((UI) InputService.HandlerForUI).OverrideInputLink(_recordedInputLinks[7]);
            
            UpdateTimeScale();
        }

        private void FixedUpdate()
        {
            foreach (var recordedInputLink in _recordedInputLinks)
            {
                // Every link gets the same frame, so all handlers read the same recorded step.
                recordedInputLink.UpdateCurrentFrame(_frameCount);
            }
            
            // The whole event list is scanned each step, so any number of selection events may
            // share a frame.
            foreach (var recordedInputModuleEvent in _recordedInput.inputModuleEvents)
            {
                if (recordedInputModuleEvent.frameNumber == _frameCount)
                {
                    var previousEventSystem = SelectorsManager.InventoryElementsUi.GetComponentInChildren<EventSystem>(true);
                    // The element is found by GameObject name and selected through the EventSystem
                    // under the inventory UI.
                    var newSelectedElement = GameObject.Find(recordedInputModuleEvent.elementName);
                    previousEventSystem.SetSelectedGameObject(newSelectedElement);
                }
            }
            
            _frameCount++;
            UpdateTimeScale();
        }

        /// <summary>
        /// Reapplied each fixed step, so an Inspector change takes effect on the next step and
        /// overrides any other change to Time.timeScale.
        /// </summary>
        private void UpdateTimeScale() => Time.timeScale = timeScale;
    }
}
