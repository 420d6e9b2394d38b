/*
 * Routes Unity's per-frame, physics, late-update and 2D trigger and collision messages into
 * overridable Extended* methods, so subclasses override those instead of Unity's message names.
 * One manual flag, set by ManualPause and cleared by ManualResume, pauses the update,
 * fixed-update, late-update and trigger-enter forwarding. Trigger stay and exit, and all three
 * collision messages, keep forwarding while paused. IsPaused and IsForcedPaused both read that
 * same flag.
 */
using UnityEngine;

namespace ElreZo.StateMachine
{
	public class BaseMonobehaviour : MonoBehaviour 
	{
		bool _isPauseForced;
		private bool ignorePause;

		protected void IgnorePause()
		{
			this.ignorePause = true;
		}

		#region Unity Interface
		void Update()
		{
			if(IsPaused()) return;
			ExtendedUpdate();
		}

		void FixedUpdate()
		{
			if (IsPaused()) return;
			ExtendedFixedUpdate();
		}

		void LateUpdate()
		{
			if (IsPaused()) return;
			ExtendedLateUpdate();
		}

		void OnTriggerEnter2D(Collider2D collider)
		{
			if (IsPaused()) return;
			ExtendedTriggerEnter2D(collider);
		}

		/// <summary>
		/// Not gated on pause, so a paused object still gets stay and exit triggers even though it
		/// missed the matching enter.
		/// </summary>
		void OnTriggerStay2D(Collider2D collider)
		{
			ExtendedTriggerStay2D(collider);
		}

		void OnTriggerExit2D(Collider2D collider)
		{
			ExtendedTriggerExit2D(collider);
		}

		/// <summary>
		/// Collision forwarding has no pause check at all; a subclass that must ignore collisions
		/// while paused has to test IsPaused itself.
		/// </summary>
		void OnCollisionEnter2D(Collision2D collision)
		{
			ExtendedCollisionEnter2D(collision);
		}

		void OnCollisionStay2D(Collision2D collision)
		{
			ExtendedCollisionStay2D(collision);
		}

		void OnCollisionExit2D(Collision2D collision)
		{
			ExtendedCollisionExit2D(collision);
		}
		#endregion

		#region OverridableUnityMethods
		protected virtual void ExtendedUpdate()
		{
		}

		protected virtual void ExtendedFixedUpdate()
		{
		}

		protected virtual void ExtendedLateUpdate()
		{
		}

		protected virtual void ExtendedTriggerEnter2D(Collider2D collider)
		{
		}

		protected virtual void ExtendedTriggerStay2D(Collider2D collider)
		{
		}

		protected virtual void ExtendedTriggerExit2D(Collider2D collider)
		{
		}

		protected virtual void ExtendedCollisionEnter2D(Collision2D collider)
		{
		}

		protected virtual void ExtendedCollisionStay2D(Collision2D collider)
		{
		}

		protected virtual void ExtendedCollisionExit2D(Collision2D collider)
		{
		}
		#endregion

		#region PauseHandling
		public bool IsForcedPaused()
		{
			return _isPauseForced;
		}

		public bool IsPaused()
		{
			return _isPauseForced;
		}

		public void ManualPause()
		{
			_isPauseForced = true;
		}

		public void ManualResume()
		{
			_isPauseForced = false;
		}

		#endregion
	}
}
