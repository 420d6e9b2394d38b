/*
 * A hurt-box component that forwards hits, grabs, releases and grab-throws to the handler passed
 * to Configure. Configure must run before any of those calls, because each one calls the handler
 * directly. IsEnabled starts true. Enable always reactivates the GameObject, while Disable
 * deactivates it only when asked. Team and Invulnerable are stored values that this class never
 * checks itself.
 */
using Entities;
using Game.Combat.Common;
using Game.Combat.Grabbing;
using UnityEngine;

namespace Game.Combat
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class HitReceiver : MonoBehaviour
    {
        
		public Team team;
		public Transform Transform { get; private set; }
		public Selector Selector { get; private set; }
		/// <summary>
		/// Reads the Selector set by Configure, so it is only valid after configuration.
		/// </summary>
		public bool IsCharacter => Selector.IsCharacter;
		
		private IReceivedHitHandler _hitReceivedHandler;
		private BoxCollider2D _boxCollider2D;
		
		public bool Invulnerable { set; get; }

		public void Configure(IReceivedHitHandler receivedHitHandler, Selector selector)
		{
			_hitReceivedHandler = receivedHitHandler;
			Selector = selector;
			Transform = selector.Transform;
		}

		public BoxCollider2D BoxCollider2D
		{
			get
			{
				// Looked up once and cached; RequireComponent makes sure a BoxCollider2D is
				// present on the object.
				if (_boxCollider2D == null)
				{
					_boxCollider2D = GetComponent<BoxCollider2D>();
				}
				return _boxCollider2D;
			}
		}

		public HitResult Hit(HitDescriptor hit)
		{
			return _hitReceivedHandler.OnHit(hit);
		}

		public bool Grab(IGrabber grabber)
		{
			return _hitReceivedHandler.OnGrab(grabber);
		}

		public void Release()
		{
			_hitReceivedHandler.OnRelease();
		}

		public void GrabThrow(HitDescriptor thrownDescriptor)
        {
			_hitReceivedHandler.OnGrabThrow(thrownDescriptor);
        }

		public void Enable()
		{
			IsEnabled = true;
			gameObject.SetActive(true);
		}

		public void Disable(bool disableHurtBox = false)
		{
			// Without disableHurtBox only the flag changes and the collider object stays active.
			IsEnabled = false;

			if (disableHurtBox)
            {
				gameObject.SetActive(false);
			}
		}

		public bool IsEnabled { get; private set; } = true;
    }
}
