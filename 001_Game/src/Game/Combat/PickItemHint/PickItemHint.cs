/*
 * Shows a hint icon above the player while the player stands on a pickable item, holds no melee
 * weapon and is not hurt, and hides it otherwise. The check runs every frame, and while the icon
 * shows, this object's transform is moved 7 units above the player.
 */
using Game.Combat.Common;
using UnityEngine;

namespace Game.Combat.PickItemHint
{
    public class PickItemHint : MonoBehaviour
    {
        private       Selector   _selector;
        private       Transform  _tr;
        private       GameObject _iconGameObject;
        
        private void Awake()
        {
            this._tr             = this.transform;
            _iconGameObject = transform.Find("Icon").gameObject;
            _iconGameObject.SetActive(false);
        }

        private void Update()
        {
            if (_selector == null)
            {
                // The player selector is fetched lazily and the lookup is retried each frame until
                // it exists.
                _selector = SelectorsManager.Player.CombatFSM._selector;
            }
            
            if (this.IsOverlappingWithPickableObject() && !this._selector.MeleeWeapon.IsPresent && !this._selector.IsHurtInAnyForm)
            { 
                this._iconGameObject.SetActive(true);
                this._tr.position = this._selector.Position + new Vector3(0, 7);
            }
            else
            {
                this._iconGameObject.SetActive(false);
            }
        }

        private bool IsOverlappingWithPickableObject()
        {
                // Returns false while airborne, so the icon hides during jumps.
                if (_selector == null || _selector.IsInAir) return false;
                var feet        = _selector.Feet;

                // A zero direction and zero distance turn the cast into an overlap test: a box the
                // size of the feet collider, centered on the player's position.
                RaycastHit2D hit = Physics2D.BoxCast(_selector.Position, feet.boxCollider.size, 0f, Vector2.zero, 0, CombatLayers.PICKABLE_LAYER_MASK);

                return hit;
        }
    }
}
