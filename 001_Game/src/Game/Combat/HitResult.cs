/*
 * The outcome of a hit. False is the default value (no success and no death), Hit is success
 * without death, and Death is success with death. failed is just the negation of success.
 */
using UnityEngine;

namespace Game.Combat
{
	public struct HitResult
	{
		public bool success;
		public bool deathAfterHit;
		public bool failed => !success;

		public static HitResult False
		{
			get { return new HitResult(); }
		}

		public static HitResult Death
		{
			get { return new HitResult() {success = true, deathAfterHit = true}; }
		}

		public static HitResult Hit
		{
			get { return new HitResult() { success = true, deathAfterHit = false  }; }
		}
	}
}
