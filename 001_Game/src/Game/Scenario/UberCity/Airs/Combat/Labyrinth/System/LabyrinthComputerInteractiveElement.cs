/*
 * Hold-to-use terminal that the player must stand on for 1.5 seconds. CombatInteractableItem holds
 * the timing state, and the MonoBehaviour builds it in Awake from child objects. While the
 * terminal is usable, the item is stepped every frame. On completion, labyrinthSystem is told that
 * a terminal is about to be used, and then the open-terminal effect is launched. Because
 * CombatInteractableItem is a struct, it is kept in a field and called in place, since a copy
 * would track its own progress.
 */
using System;
using Game.Combat.Common;
using TMPro;
using Game.CauseEffect;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using UnityEngine;

namespace Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System
{
    /// <summary>
    /// Tracks progress for standing on a use collider: progress grows while a grounded, unhurt
    /// character's feet overlap it and resets when they leave.
    /// </summary>
    public struct CombatInteractableItem
    {
        private GameObject _barGameObject;
        private Collider2D _useCollider;
        private Transform _fill;
        private float _progress;
        private float _timeToUse;
        private bool _alreadyUsed;
        private TextMeshPro _usingText;
        /// <summary>
        /// With a buffer of one, only the first overlapping feet collider is examined.
        /// </summary>
        private readonly Collider2D[] _results;
        private Action _onStarted;
        private Action _onCompleted;
        private bool _multipleUse;

        public CombatInteractableItem(GameObject barGameObject, Collider2D useCollider, Transform fill, TextMeshPro usingText,
            float timeToUse, Action onStarted, Action onCompleted, bool multipleUse = false)
        {
            _barGameObject = barGameObject;
            _useCollider = useCollider;
            _fill = fill;
            _usingText = usingText;
            _progress = 0;
            _timeToUse = timeToUse;
            _alreadyUsed = false;
            _results = new Collider2D[1];
            _onStarted = onStarted;
            _onCompleted = onCompleted;
            _multipleUse = multipleUse;
        }

        public bool IsCompleted => _progress >= _timeToUse;

        public void Step()
        {
            if (!_useCollider || (_alreadyUsed && _multipleUse)) return;
            // Triggers are included, and only the feet layer is tested.
            var filter = new ContactFilter2D { useTriggers = true };
            filter.SetLayerMask(CombatLayers.FEET_MASK);

            var count = _useCollider.OverlapCollider(filter, _results);

            if (count > 0)
            {
                var selector = _results[0].GetComponent<Scripts.Components.Feet>().combatSelector;
                // A missing selector, or a character that is in the air or hurt, pauses progress
                // without resetting it.
                if (selector == null || selector.IsInAir || selector.IsHurtInAnyForm) return;

                SetProgress(_progress + Time.deltaTime);
                ToggleBar(true);

                if (!IsCompleted)
                    return;

                // Once the accumulated time reaches _timeToUse, the item is marked used and the
                // completion callback fires.
                _alreadyUsed = true;
                _onCompleted?.Invoke();
            }
            else
            {
                // Stepping off resets progress to zero and hides the bar.
                SetProgress(0f);
                ToggleBar(false);
            }
        }

        public void ToggleBar(bool status)
        {
            if (!_barGameObject) return;
            // _onStarted fires only when the bar goes from hidden to shown, not on every frame
            // while it stays visible.
            if (!_barGameObject.activeSelf & status)
            {
                _onStarted?.Invoke();
            }

            _barGameObject.SetActive(status);
        }

        public void SetProgress(float progress)
        {
            // For non-negative progress the result is the smaller of progress and _timeToUse; for
            // example, 1.6 with _timeToUse 1.5 gives 1.5.
            _progress = Mathf.Clamp(_timeToUse, 0, progress);

            if (!_fill) return;
            var percentage = _progress / _timeToUse;
            Vector3 currentScale = _fill.localScale;
            // The fill is scaled horizontally by the completed fraction; for example, 0.75 s of
            // 1.5 s gives 0.5.
            currentScale.x = percentage;
            _fill.localScale = currentScale;
        }
    }

    public class LabyrinthComputerInteractiveElement : MonoBehaviour
    {
        public EffectOpenTerminal effect;
        
        private CombatInteractableItem _combatInteractableItem;
        [SerializeField] private LabyrinthSystem labyrinthSystem;
        private bool _canBeUsed = true;
        private TextMeshPro _openingText;
        private const float TimeToUseTerminal = 1.5f;

        public bool CanBeUsed
        {
            get => _canBeUsed;
            set
            {
                _canBeUsed = value;
                // Any change of availability restarts the fill from zero.
                _combatInteractableItem.SetProgress(0);
            }
        }

        private void Awake()
        {
            // The collider is optional, and Step returns at once without it, whereas Bar, Bar/Fill
            // and the Text child must exist.
            var useCollider = transform.Find("UseColliderDoor/Collider")?.GetComponent<Collider2D>();
            var useBarGameObject = transform.Find("UseColliderDoor/Bar").gameObject;
            var fill = transform.Find("UseColliderDoor/Bar/Fill");
            _openingText = useBarGameObject.transform.Find("Text").GetComponent<TextMeshPro>();
            _combatInteractableItem =
                new CombatInteractableItem(useBarGameObject, useCollider, fill, _openingText, TimeToUseTerminal,
                    OnStartInteracting, OnInteractionFinished, true);
        }

        private void Update()
        {
            if (!CanBeUsed)
            {
                // While the terminal is unusable, the bar stays hidden and the item is not
                // stepped.
                _combatInteractableItem.ToggleBar(false);
                return;
            }

            _combatInteractableItem.Step();
        }

        private void OnStartInteracting()
        {
            LocalizeOpeningLabel();
        }

        private void OnInteractionFinished()
        {
            // The labyrinth system is notified before the effect launches.
            labyrinthSystem.OnAboutToUseATerminal();
            effect.LaunchEffect();
        }

        private void LocalizeOpeningLabel()
        {
            _openingText.text = LocalizationManager.GetLocalizedValue("labyrinth_terminal_using");
        }
    }
}
