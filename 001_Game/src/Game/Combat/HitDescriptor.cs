/*
 * A value type that describes one hit: its damage, direction, force, positions, category and
 * flags. The three constructors differ only in how positions arrive: a hit position plus an
 * attacker transform, a transform alone (hit position equals attacker position), or two explicit
 * vectors. Every constructor zeroes pixelsDisplacement and hitPauseTime and sets subType to NONE,
 * so callers change those afterward through the mutable fields. The readonly fields are fixed once
 * built.
 */
using UnityEngine;

namespace Game.Combat
{
	public struct HitDescriptor
	{
		public enum Type
		{
			MELEE,
			BULLET,
			EXPLOSION,
			EFFECT,
			THROWN,
			ELECTRICITY,
			WALL,
			CLIFF,
			FIRE,
			MELEE_WEAPON
		}

		public enum SubType
		{
			NONE,
			POISON
		}

		public int damage;
		public bool isStrong;
		public readonly bool isGore;
		public readonly bool isSpecial;

        public Vector2 hitPosition;
        public readonly Vector3 attackerPosition;

        public int direction;
		public string id; //id para identificar el ataque
		public readonly Type type;
		public SubType subType;
		public Vector2 attackForce;
		public readonly Selector selector;

		public Vector2 pixelsDisplacement;
		public float hitPauseTime;
		
		/// <summary>
		/// attackerPosition is a Vector3 copied out of the transform here, so later movement of the
		/// attacker does not change it.
		/// </summary>
		public HitDescriptor(string id, int damage, int direction, bool isStrong, bool isGore, Vector2 hitPosition, Transform attackerTr, Vector2 attackForce, Type type=Type.MELEE, Selector selector = null, bool isSpecial = false)
		{
			this.id = id;
			this.damage = damage;
			this.direction = direction;
			this.isStrong = isStrong;
			this.hitPosition = hitPosition;
            attackerPosition = attackerTr.position;
            this.isGore = isGore;
			this.type = type;
			this.attackForce = attackForce;
			this.selector = selector;
			this.pixelsDisplacement = Vector2.zero;
			this.hitPauseTime = 0;
			this.subType = SubType.NONE;
			this.isSpecial = isSpecial;
		}

		/// <summary>
		/// Damage is fixed at 1000 and the hit is strong, not gore, with force (0.2, 0.5). It uses
		/// the transform-only constructor, so the hit position is the attacker's position.
		/// </summary>
		public static HitDescriptor HugeDamage(string id, int direction, Transform attackerTr, Type type = Type.MELEE)
        {
            Vector2 hutForce = new Vector2(0.2f, 0.5f);
			return new HitDescriptor(id, 1000, direction, true, false, attackerTr, hutForce, type) ;
        }

		/// <summary>
		/// Marked strong and of type CLIFF, using the same force as HugeDamage.
		/// </summary>
		public static HitDescriptor CliffDamage(string id, Transform attackerTr, int damage)
        { 
			Vector2 hutForce = new Vector2(0.2f, 0.5f);
			// Uses the given damage and always direction 1.
			return new HitDescriptor(id, damage, 1, true, false, attackerTr, hutForce, Type.CLIFF);
        }

		public static HitDescriptor NoDamage(int direction, Transform attackerTr, Type type = Type.MELEE)
		{
			// A new id is generated from the registry on every call instead of being supplied by
			// the caller.
			string id = Game.Combat.Common.AttackRegistry.GenerateAttackId("NO_DAMAGE");
			Vector2 hutForce = Vector2.zero;
			// Zero damage, zero force and not strong, but it keeps the given direction and type.
			return new HitDescriptor(id, 0, direction, false, false, attackerTr, hutForce, type);
		}

		/// <summary>
		/// The hit position is taken from the attacker transform; the implicit Vector3 to Vector2
		/// conversion drops z.
		/// </summary>
		public HitDescriptor(string id, int damage, int direction, bool isStrong, bool isGore, Transform attackerTr, Vector2 attackForce, Type type = Type.MELEE, Selector selector = null, bool isSpecial = false)
		{
			this.id = id;
			this.damage = damage;
			this.direction = direction;
			this.isStrong = isStrong;
			this.isGore = isGore;
			this.attackerPosition = attackerTr.position;
			this.hitPosition = attackerTr.position;
			this.type = type;
			this.attackForce = attackForce;
			this.selector = selector;
			this.pixelsDisplacement = Vector2.zero;
			this.hitPauseTime = 0;
			this.subType = SubType.NONE;
			this.isSpecial = isSpecial;
		}

		/// <summary>
		/// The only constructor where both positions are given directly, so it needs no transform
		/// at all.
		/// </summary>
		public HitDescriptor(string id, int damage, int direction, bool isStrong, bool isGore, Vector3 attackerPosition, Vector2 hitPosition, Vector2 attackForce, Type type = Type.MELEE, Selector selector = null, bool isSpecial = false)
		{
			this.id = id;
			this.damage = damage;
			this.direction = direction;
			this.isStrong = isStrong;
			this.isGore = isGore;
			this.attackerPosition = attackerPosition;
			this.hitPosition = hitPosition;
			this.type = type;
			this.attackForce = attackForce;
			this.selector = selector;
			this.pixelsDisplacement = Vector2.zero;
			this.hitPauseTime = 0;
			this.subType = SubType.NONE;
			this.isSpecial = isSpecial;
		}

		public bool IsExplosion
		{
			get { return type == Type.EXPLOSION; }
		}
		
		public bool IsElectric
		{
			get { return type == Type.ELECTRICITY; }
		}
		
		public bool IsSpecial
		{ 
			get { return isSpecial; }
		}

        public bool IsBullet { 
            get {
                return type == Type.BULLET;
            }
        }

        /// <summary>
        /// A shared preset force vector.
        /// </summary>
        public static class HitForces {
			public static readonly Vector2 HORIZONTAL = new Vector2(0.5f, 0.3f);
		}
	}
}
