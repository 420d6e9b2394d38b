/*
 * A pooled bullet pickup. OnEnable restores its look (white, opaque sprite, with particles and
 * shadow shown) and listens for "Exited_Combat_Mode", and OnDisable stops listening. Only
 * selectors on the player team can pick it. Picking deactivates it, sends "Player_Bullet_Picked"
 * asynchronously and plays a pickup sound. Leaving combat hides the particles and shadow and fades
 * the sprite out over 0.5 s before deactivating it.
 */
using Game.Combat.Common.Scripts;
using Outriders.Events;
using Services.Audio;
using UnityEngine;
using Game.Events;
using DG.Tweening;

namespace Game.Combat.Common.PickableBullet
{
    public class PickableBullet : MonoBehaviour, IPickableObject
    {
        private PlayerPickedABullet _playerPickedABulletEvent;
        private SpriteRenderer      _spriteRenderer;
        private GameObject _particleSystemGameObject;
        private GameObject _shadowGameObject;

        private void Awake()
        {
            // Created once and reused; each pick overwrites its properties before sending.
            _playerPickedABulletEvent = new PlayerPickedABullet();
            _spriteRenderer           = transform.Find("Sprite").GetComponent<SpriteRenderer>();
            _particleSystemGameObject = transform.Find("Particle System").gameObject;
            _shadowGameObject         = transform.Find("Shadow").gameObject;
        }

        private void OnEnable()
        {
            // The fade on leaving combat leaves the alpha at 0, so a reused pooled instance must
            // be reset to white here.
            _spriteRenderer.color = Color.white;
            _particleSystemGameObject.SetActive(true);
            _shadowGameObject.SetActive(true);

            EventQueue.instance.AddListener("Exited_Combat_Mode", OnExitedFromCombat, true);
        }

        private void OnDisable()
        {
            EventQueue.instance.RemoveListener("Exited_Combat_Mode", OnExitedFromCombat);
        }

        public bool PickBy(Selector selector)
        {
            bool isPlayer = selector.Character.combatTeam == Team.Player;
            // Pickups by non-player selectors are refused and the bullet stays in place.
            if (!isPlayer) return false;

            // Deactivating also triggers OnDisable, which stops listening for the combat-exit
            // event.
            gameObject.SetActive(false);

            _playerPickedABulletEvent.SetProperties(this, selector);
            EventQueue.instance.NotifyEventAsync("Player_Bullet_Picked", _playerPickedABulletEvent);
            AudioService.PlaySound("SFX_Pickup_Health");

            return true;
        }

        private void OnExitedFromCombat(Outriders.Events.Event eventData)
        {
            _particleSystemGameObject.SetActive(false);
            _shadowGameObject.SetActive(false);
            // The object is deactivated in the fade's completion callback, which makes it
            // available again through OnDisable.
            _spriteRenderer.DOFade(0, 0.5f).OnComplete(() => { gameObject.SetActive(false); });
        }

        /// <summary>
        /// Explicit interface implementation that returns this component's own GameObject.
        /// </summary>
        GameObject IPickableObject.gameObject => gameObject;
    }
}
