/*
 * Shows one localized dialog line for the player as a wave entry, at the spawn moment set on it.
 * Each entry point checks that moment. SpawnText then marks the entry done and schedules the
 * dialog through a DOTween sequence after a delay.
 */
using DG.Tweening;
using static Game.Combat.Selectors.Pools.InGameDialogBox;
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class PlayerDialogWave : SpawnDefinition
    {
        public float textTime = 3;
        public float delay;
        public string textKey;
        public bool animated = true;

        private bool _alreadySpawned;

        /// <summary>
        /// True as soon as the text is scheduled, before the delay or display time have passed.
        /// </summary>
        public override bool IsDefeated => _alreadySpawned;

        /// <summary>
        /// Prepare and StartFight do not check the flag, so repeated calls schedule the line again.
        /// </summary>
        public override void Prepare()
        {
            if (spawnMoment != SpawnMoment.BEFORE_FIGHT)
            {
                return;
            }

            SpawnText();
        }

        public override void StartFight()
        {
            if (spawnMoment != SpawnMoment.WHEN_FIGHT_STARTS)
            {
                return;
            }
            
            SpawnText();
        }

        public override void SpawnDuringFight(int defeatedCount)
        {
            // The wave asks every frame; the line is said once, as an enemy definition spawns once.
            if (_alreadySpawned || spawnMoment != SpawnMoment.BASED_ON_DEFEATED_ENEMIES || defeatedCount < appearWhenDefeatedCountEqualOrMore)
            {
                return;
            }
            
            SpawnText();
        }

        private void SpawnText()
        {
            // Set before the key check, so a missing key still counts as done and logs an error on
            // each call.
            _alreadySpawned = true;
            if (textKey == string.Empty)
            {
                Debug.LogError($"A {GetType().Name} component without textKey value");
                return;
            }
            
            // The key is looked up when the delay ends: with delay 2 and textTime 3, the line
            // appears after 2 seconds and stays for 3.
            DOTween.Sequence().AppendInterval(delay)
                .AppendCallback(() =>
                {
                    var localizedValue = LocalizationManager.GetLocalizedValue(textKey);
                    InGameDialog.SpawnDialogForPlayer(localizedValue, textTime,
                        Game.Combat.DialogBox.Scripts.InGameDialogBox.SortingMode.GUI,
                        Game.Combat.DialogBox.Scripts.InGameDialogBox.VignetteMode.NORMAL,
                        Game.Combat.DialogBox.Scripts.InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING,
                        animated);
                });
        }
    }
}
