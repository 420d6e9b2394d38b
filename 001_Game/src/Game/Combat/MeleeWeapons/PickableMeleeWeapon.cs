/*
 * Lets the pick-up system reach a weapon: the IMeleeWeapon found on this object or a parent at
 * Awake decides whether PickBy succeeds.
 */
using Game.Combat.Common.Scripts;
using UnityEngine;

namespace Game.Combat.MeleeWeapons
{

    public class PickableMeleeWeapon : MonoBehaviour, IPickableObject
    {
        private IMeleeWeapon _meleeWeapon;

        private void Awake()
        {
            _meleeWeapon = GetComponentInParent<IMeleeWeapon>();
        }

        public bool PickBy(Selector selector)
        {
            return _meleeWeapon.OnPicked(selector);
        }

        GameObject IPickableObject.gameObject => gameObject;
    }
}
