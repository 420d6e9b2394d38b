/*
 * Drives a labyrinth door: the player holds an interaction to fill a bar, then the door plays its
 * opening animation and tells its Room it was used. Awake finds the door's children by fixed
 * names. OnEnable builds a fresh CombatInteractableItem whose completion callback leads to OnUsed.
 * The door's side comes only from its GameObject name. The end of a non-idle animation on the
 * Sprite child calls Room.OnUsedDoor, which is the second half of the transition that OnUsed
 * starts.
 */
using System;
using DG.Tweening;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.System
{
    public class Door : MonoBehaviour
    {
        /// <summary>
        /// OnUsed and OnAnimationEnded use this without a null check, so it must be set before the
        /// door can be used.
        /// </summary>
        [HideInInspector] public Room room;
        public Door linkedDoor;
        /// <summary>
        /// Awake overwrites this with the Collider child of UseColliderDoor, so any value set in
        /// the inspector is replaced, or becomes null if that child is missing.
        /// </summary>
        public Collider2D useDoorCollider;

        private GameObject _useDoorBarComponents;
        private const float TIME_TO_USE_DOOR = 1.5f;
        private bool _canBeUsed = true;

        private GameObject _barGameObject;
        private Transform _fill;
        private TMPro.TextMeshPro _openingText;

        private CombatInteractableItem _combatInteractableItem;

        private SpriteAnimator _spriteAnimator;

        public Vector3 SpawnPosition => transform.Find("SpawnPosition").position;

        /// <summary>
        /// A rename that drops these substrings stops the idle and open animations; OnUsed then
        /// reports the door as used at once.
        /// </summary>
        public bool IsTop => name.Contains("_Top_");
        public bool IsRight => name.Contains("_Right_");
        public bool IsBottom => name.Contains("_Bottom_");
        public bool IsLeft => name.Contains("_Left_");

        public bool IsHorizontal => IsLeft || IsRight;
        public bool IsVertical => IsTop || IsBottom;

        public bool CanBeOpened
        {
            get => _canBeUsed;
            // Resets the bar's progress, turns the component on or off so Update runs or stops,
            // and shows or hides the whole UseColliderDoor group.
            set
            {
                _canBeUsed = value;
                
                _combatInteractableItem.SetProgress(0);

                enabled = value;
                _useDoorBarComponents.SetActive(value);
            }
        }


        private void Awake()
        {
            // Sprite and UseColliderDoor are required children, and a missing one throws here;
            // Collider and Bar are optional through the null-conditional lookups.
            _spriteAnimator = transform.Find("Sprite").GetComponent<SpriteAnimator>();
            _spriteAnimator.onAnimationEnded += OnAnimationEnded;
            
            _useDoorBarComponents = transform.Find("UseColliderDoor").gameObject;
            var inputBarTr = _useDoorBarComponents.transform;
            useDoorCollider = inputBarTr.Find("Collider")?.GetComponent<Collider2D>();
            _barGameObject = inputBarTr.Find("Bar")?.gameObject;
            _fill = inputBarTr.Find("Bar/Fill");

            if (_barGameObject)
                _openingText = _barGameObject.transform.Find("Text").GetComponent<TMPro.TextMeshPro>();
        }

        private void OnStartedOpening() => LocalizeOpeningLabel();

        private void OnOpenedDoor() => OnUsed();

        private void OnEnable()
        {
            LocalizeOpeningLabel();

            // A new item on each enable means interaction progress never carries over from a
            // previous enable.
            _combatInteractableItem = new CombatInteractableItem(_barGameObject, useDoorCollider, _fill, _openingText,
                TIME_TO_USE_DOOR, OnStartedOpening, OnOpenedDoor);

            // Bottom doors have no idle animation and keep whatever the Sprite animator is
            // showing.
            if (IsBottom)
                return;

            if (IsHorizontal)
                _spriteAnimator.Play("Horizontal_Door_Idle");
            else if (IsTop)
                _spriteAnimator.Play("Vertical_Door_Idle");
        }

        private void OnDisable() => _combatInteractableItem.SetProgress(0);


        private void Update()
        {
            // This keeps the bar hidden while opening is blocked, even if the component is still
            // enabled.
            if (!CanBeOpened)
            {
                _combatInteractableItem.ToggleBar(false);
                return;
            }

            _combatInteractableItem.Step();
        }

        private void LocalizeOpeningLabel()
        {
            if (!_openingText)
                return;

            _openingText.text = LocalizationManager.GetLocalizedValue("labyrinth_door_opening");
        }

        private void OnDestroy()
        {
            _spriteAnimator.onAnimationEnded -= OnAnimationEnded;
        }

        private void OnAnimationEnded(SpriteAnimator animator, SpriteAnimator.Animation animation)
        {
            // Only the end of an idle animation while the door is active is ignored. The end of an
            // Open animation, or of any animation while the door is inactive, reports the door as
            // used.
            if (gameObject.activeInHierarchy && animation.name.Contains("_Idle")) return;
            room.OnUsedDoor(this);
        }
        

        /// <summary>
        /// Tells the room first, then plays the open animation. OnAnimationEnded calls OnUsedDoor
        /// when that animation finishes, while a bottom door calls it right away.
        /// </summary>
        public void OnUsed()
        {
            room.OnAboutToUseDoor(this);
            
            // Criado uma animação específica que faz a execução da transição do room
            if (IsHorizontal)
                _spriteAnimator.Play("Horizontal_Door_Open");
            else if (IsTop)
                _spriteAnimator.Play("Vertical_Door_Open");
            else
                room.OnUsedDoor(this);
        }

        #region Debug API

        private void OnDrawGizmos()
        {
            // The editor line to the linked door is drawn only when one is assigned.
            if (!linkedDoor) return;

            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position, linkedDoor.transform.position);
        }

        #endregion
    }
}
