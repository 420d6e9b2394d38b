/*
 * Corridor trigger block for the disco. On StartPrepare it switches on the Elements/Lights child,
 * shows the player's localized entry line and plays the dance music cue. Completion and
 * destruction both call StopMusic.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using InGameDialogBox = Game.Combat.DialogBox.Scripts.InGameDialogBox;
using static Game.Combat.Selectors.Pools.InGameDialogBox;

using Services.Audio;

using UnityEngine;

namespace Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts
{
    public class DiscoStartCombat :
        TriggerCorridorBlock
    {
        public override void StartPrepare()
        {
            base.StartPrepare();

            // The nested Find calls need a child named Elements holding one named Lights; a
            // missing one makes Find return null and the chain throw.
            var element = transform.Find("Elements").Find("Lights").gameObject;
            element.SetActive(true);
            string restEntersDiscoText = LocalizationManager.GetLocalizedValue("rast_enters_the_disco");
            InGameDialog.SpawnDialogForPlayer(
                restEntersDiscoText, 
                2f, 
                InGameDialogBox.SortingMode.SCENARIO,
                InGameDialogBox.VignetteMode.NORMAL, 
                InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING);
            
            AudioService.PlaySound("MUS_Ch5_IronPinups_Train_Dance");
        }

        protected override void OnCompleted()
        {
            base.OnCompleted();
            StopMusic();
        }

        private void OnDestroy()
        {
            StopMusic();
        }

        /// <summary>
        /// Plays the train music cue. It runs on completion and again on destroy, so leaving the
        /// scene before the block completes still reaches it.
        /// </summary>
        private static void StopMusic()
        {
            AudioService.PlaySound("MUS_Ch5_IronPinups_Train");
        }
    }
}
