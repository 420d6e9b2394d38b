/*
 * Corridor wave that opens a door and then waits for the player to walk through it. StartWave
 * optionally locks input, runs a timed door animation and an optional player line, then enables
 * the door trigger and combat mode. The wave completes only when a player's Feet collider enters
 * that trigger.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using static Game.Combat.Selectors.Pools.InGameDialogBox;
using Game.Player;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;

using Services.Audio;
using Services.Input;

using DG.Tweening;

using InGameDialogBox = Game.Combat.DialogBox.Scripts.InGameDialogBox;

using UnityEngine;

namespace Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts
{
    public class OpenBossDoor :
        CorridorWave
    {
        public bool disableInput = true;
        [Range(0f, 3f)] public float waitBefore = 2f;
        public SpriteAnimator doorAnimator;
        public string playerDialogKey;
        private BoxCollider2D _doorEnterTrigger;
        private bool _completed;
        
        /// <summary>
        /// The trigger starts disabled so entering the doorway does nothing until the door has
        /// opened; a BoxCollider2D must sit on the same object.
        /// </summary>
        private void Awake()
        {
            var trans = transform;
            _doorEnterTrigger = GetComponent<BoxCollider2D>();
            _doorEnterTrigger.enabled = false;
            _doorEnterTrigger.isTrigger = true;
        }

        public override void Prepare()
        {
        }

        /// <summary>
        /// Timing with waitBefore at 2: the door sound and animation at 2s, the optional line at
        /// 3s, and the trigger, input and combat mode right after, since nothing is appended after
        /// the last callback.
        /// </summary>
        public override void StartWave()
        {
            if (disableInput)
            {
                InputService.HandlerForCombat.Disable();
            }
            DOTween
                .Sequence()
                .AppendInterval(waitBefore)
                 .AppendCallback(() =>
                 {
                     AudioService.PlaySound("SFX_Door_Open");
                     doorAnimator.Play("DoorOpen");
                 })
                .AppendInterval(1f)
                .AppendCallback(() =>
                {
                    // The line is shown only when playerDialogKey differs from string.Empty; its
                    // value is used as the localization key.
                    if (playerDialogKey != string.Empty)
                    {
                        InGameDialog.SpawnDialogFor(
                            SelectorsManager.Player.CombatFSM._selector.spriteTr, 
                            LocalizationManager.GetLocalizedValue(playerDialogKey),
                            2f,
                            InGameDialogBox.SortingMode.SCENARIO, 
                            InGameDialogBox.VignetteMode.NORMAL, 
                            InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING,
                            1f,
                            5.2f);
                    }
                })
                .OnComplete(() =>
                {
                    _doorEnterTrigger.enabled = true;
                    if (disableInput)
                    {
                        InputService.HandlerForCombat.Enable();
                    }
                    SelectorsManager.Player.SetCombatMode(true);
                });
        }

        public override void PerformUpdate()
        {
        }

        /// <summary>
        /// Three filters in turn: the collider's tag must be "Feet", it must carry a Feet
        /// component, and that component's character must be on the player team.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!other.CompareTag("Feet") )
            {
                return;
            }

            var feet = other.GetComponent<Feet>();
            if (!feet)
            {
                return;
            }

            if (feet.combatSelector.Character.combatTeam != Combat.Team.Player)
            {
                return;
            }

            // Never reset (Prepare is empty), so the wave stays completed once reached.
            _completed = true;
        }

        public override bool IsCompleted()
        {
            return _completed;
        }

        public override void OnFinished()
        {
        }
    }
}
