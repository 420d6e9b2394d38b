/*
 * Makes the central door a hold-to-use interactable. Awake builds a CombatInteractableItem from
 * the door's child collider, progress bar, fill and text, and Update steps it until it reports
 * completion. Starting the interaction localizes the label; finishing it raises
 * Combat_Level_Finished, hides the bar and loads the boss scene with a vertical zigzag transition.
 */
using DG.Tweening;
using Game.Combat;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.CentralRoom
{
    public class BigDoor : MonoBehaviour
    {
        private TextMeshPro _openingText;
        
        private const float TIME_TO_USE_CENTRAL_DOOR = 1.5f;
        
        private CombatInteractableItem _combatInteractableItem;

        private void Awake()
        {
            // A missing collider or fill is passed on as null, but the Bar and Bar/Text children
            // must exist or Awake throws.
            var clickCollider = transform.Find("UseColliderDoor/Collider")?.GetComponent<Collider2D>();
            var progressUi = transform.Find("UseColliderDoor/Bar").gameObject;
            var progressFill = transform.Find("UseColliderDoor/Bar/Fill");
            _openingText = progressUi.transform.Find("Text").GetComponent<TextMeshPro>();
            
            _combatInteractableItem = new CombatInteractableItem(progressUi, clickCollider, progressFill,
                _openingText, TIME_TO_USE_CENTRAL_DOOR, OnStartInteracting, OnInteractionFinished);
            
            _combatInteractableItem.ToggleBar(false);
        }

        private void Update()
        {
            // Once completed, the item is no longer stepped, so the finish callback is not reached
            // again from here.
            if (!_combatInteractableItem.IsCompleted)
            {
                _combatInteractableItem.Step();
            }
        }

        private void OnStartInteracting()
        {
            LocalizeOpeningLabel();
        }

        private void OnInteractionFinished()
        {
            Outriders.Events.EventQueue.instance.NotifyEventAsync("Combat_Level_Finished");
            _combatInteractableItem.ToggleBar(false);
            Scene.Management.Load("LabyrinthCombatBoss", "", Scene.Management.TransitionType.ZigZagVertical);
        }

        private void LocalizeOpeningLabel()
        {
            _openingText.text = LocalizationManager.GetLocalizedValue("labyrinth_terminal_using");
        }
    }
}
