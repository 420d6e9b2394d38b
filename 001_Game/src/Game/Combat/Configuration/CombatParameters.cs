/*
 * Stores special-attack tuning in a creatable asset and lets a MonoBehaviour reference one such
 * asset from a scene object.
 */
using UnityEngine;

namespace Game.Combat.Configuration
{
    [CreateAssetMenu(fileName = "CombatParameters", menuName = "ScrapRiders/Combat/Parameters", order = 3)]
    public class CombatParameters : ScriptableObject
    {
        public  SpecialAttack   specialAttack;

        [System.Serializable]
        public class SpecialAttack
        {
            /// <summary>
            /// MinimumPoints has no initializer, so it defaults to 0.
            /// </summary>
            public  int     MinimumPoints;
            public  int     TotalPoints = 100;
            public  int     DamageWhenNotFullyCharged = 15;
        }
    }

    public class CombatParametersMB : MonoBehaviour
    {
        public  CombatParameters    combatParameters;
    }
}
