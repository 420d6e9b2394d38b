/*
 * Reports this object to the assigned WishlistUI each time it becomes enabled.
 */
using UnityEngine;

namespace Game.GameDemo
{
    public class OnEnabledButtonCallback : MonoBehaviour
    {
        public WishlistUI wishlistUI;
        private void OnEnable()
        {
            wishlistUI.OnButtonEnabled(gameObject);
        }
    }
}
