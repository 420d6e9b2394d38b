/*
 * Shows the player's special-attack charge as an image fill, and turns on a waterfall effect on
 * the face image while the bar is full.
 */
using static Game.Combat.Player.Scripts.Systems.SpecialAttackLevel;
using UnityEngine;
using UnityEngine.UI;

namespace GameGUI.Combat.Sprites.SpecialAttackBar
{
    public class SpecialAttackBar : MonoBehaviour
    {
        private Image _fill;

        private _2dxFX_Waterfall _fxWaterfall;

        private void Awake()
        {
            _fill = transform.Find("Segments/Fill").GetComponent<Image>();

            _fill.fillAmount = 0.0f;

            // The effect sits on BarImage/Face under the parent, so this bar relies on that
            // sibling layout.
            _fxWaterfall = transform.parent.Find("BarImage/Face").GetComponent<_2dxFX_Waterfall>();

            _fxWaterfall.enabled = false;
        }

        private void FixedUpdate()
        {
            _fxWaterfall.enabled = IsBarCompleted;
        }

        public void UpdateFromEvent(SpecialAttackChangedEvent changedEvent)
        {
            int maxPoints = SelectorsManager.combatParameters.specialAttack.TotalPoints;
            int minPoints = SelectorsManager.combatParameters.specialAttack.MinimumPoints;

            float fillAmount = Mathf.Clamp(changedEvent.level / maxPoints, minPoints, maxPoints);

            _fill.fillAmount = fillAmount;
        }

        /// <summary>
        /// The cast truncates, so this is true only when the fill reaches 1; Image keeps fillAmount
        /// within 0 to 1.
        /// </summary>
        private bool IsBarCompleted => (int)_fill.fillAmount == 1;
    }
}
