/*
 * Moves transforms by one step per frame, with the speed scaled by TimeService.DeltaTime, and then
 * clamps the step to bounds chosen by a Restriction. MoveToDirection turns a direction into a far
 * point and calls MoveTo. The overloads with a scalar speed first split it into equal x and y
 * parts. Clamping is done per axis: any axis whose new value reaches a bound goes back to its old
 * value, so the object can slide along a limit. Bounds come from the screen, the scene limits, or
 * a zero-size box when the step is blocked.
 */
using Entities.Services.Time;
using Game.Combat.Common;
using UnityEngine;

namespace Game.Combat
{
	public static class Movement
	{
		public const int TRANSLATE_IMMEDIATE_SPEED = 100;
		
		/// <summary>
		/// The target point is placed up to this many units away along the direction.
		/// </summary>
		private const int FAR_DISTANCE = 100;
		
		public static float MoveToDirection(Transform target, Vector2 direction, float speed, Restriction restriction = Restriction.KeepInsideClosestLimits, bool debug = false)
		{
			// A scalar speed s becomes (c, c) with c = sqrt(s²/2), so the vector's length is s
			// again. For example, s = 10 gives c ≈ 7.07, and sqrt(7.07² + 7.07²) ≈ 10.
			var chatethus = CalculateChatethusForSpeed(speed);
			return MoveToDirection(target, direction, new Vector2(chatethus, chatethus), restriction, debug);
		}
		
		public static float MoveToDirection(Transform target, Vector2 direction, Vector2 speed, Restriction restriction = Restriction.KeepInsideClosestLimits, bool debug = false)
		{
			if (direction.x != 0)
			{
				// Each component is reduced to -1, 0 or 1, so only the sign of the direction
				// matters.
				direction.x = Mathf.Sign(direction.x);
			}

			if (direction.y != 0)
			{
				direction.y = Mathf.Sign(direction.y);
			}

			// Each axis is weighted by its share of speed.x + speed.y. Speed (3, 1) with direction
			// (1, 1) places the target at an offset of (75, 25).
			float magnitude = speed.x + speed.y;
			float percentualY = speed.y == 0 ? 0 : speed.y / magnitude;
			float percentualX = speed.x == 0 ? 0 : speed.x / magnitude;

			var origin = target.position;
			var destination = origin + new Vector3(FAR_DISTANCE * direction.x * percentualX, FAR_DISTANCE * direction.y * percentualY);

			if (debug)
			{
				Debug.DrawLine(origin, destination, Color.magenta);
			}

			return MoveTo(target, destination, speed, restriction, debug);
		}

		public static float MoveTo(Transform target, Vector3 destinationPos, float speed, Restriction restriction = Restriction.KeepInsideClosestLimits, bool debug = false)
		{
			var chatethus = CalculateChatethusForSpeed(speed);
			return MoveTo(target, destinationPos, new Vector2(chatethus, chatethus), restriction, debug);
		}

		public static float MoveTo(Transform target, Vector3 destinationPos, Vector2 speed, Restriction restriction = Restriction.KeepInsideClosestLimits, bool debug = false)
		{
			// The step length is the Euclidean length of speed times delta time. This value is
			// returned even when clamping reverts an axis, so it is the planned step, not the
			// distance actually moved.
			float vectorMagnitude = Mathf.Sqrt(Mathf.Pow(speed.x, 2) + Mathf.Pow(speed.y, 2)) * TimeService.DeltaTime;;
			var oldPos = target.position;
			// MoveTowards never overshoots the destination, so the last step can be shorter than
			// the full step.
			var newPos = Vector3.MoveTowards( oldPos, destinationPos, vectorMagnitude);;
			// None skips the wall, screen and scene checks entirely.
			if (restriction == Restriction.None)
			{
				target.position = newPos;
				return vectorMagnitude;
			}
			var bounds = GetBoundsFor(oldPos, newPos, restriction);
			// The comparisons are inclusive, and only the offending axis is reverted. If x would
			// reach bounds.right, x stays at its old value while y still moves.
			if (newPos.y >= bounds.top) newPos.y = oldPos.y;
			if (newPos.y <= bounds.bottom) newPos.y = oldPos.y;
			if (newPos.x <= bounds.left) newPos.x = oldPos.x;
			if (newPos.x >= bounds.right) newPos.x = oldPos.x;
			// This is read before the new position is assigned and is used only by the debug
			// lines.
			var actualPos = target.position;
			if (debug)
			{
				Debug.DrawLine(actualPos, new Vector3(bounds.left, actualPos.y), Color.green);
				Debug.DrawLine(actualPos, new Vector3(bounds.right, actualPos.y), Color.yellow);
				Debug.DrawLine(actualPos, new Vector3(actualPos.x, bounds.top), Color.white);
				Debug.DrawLine(actualPos, new Vector3(actualPos.x, bounds.bottom), Color.black);
			}
			target.position = newPos;
			return vectorMagnitude;
		}
		
		public static bool IsNear(Transform element, Transform target, float nearDelta)
		{
			return IsNear(element, target.position, nearDelta);
		}

		public static bool IsNear(Transform element, Vector3 destinationPos, float nearDelta)
		{
			return Vector3.Distance(element.position, destinationPos) <= nearDelta;
		}

		private static Common.Bounds GetBoundsFor(Vector3 oldPos, Vector3 newPos, Restriction restriction)
		{
			if (restriction != Restriction.None)
			{
				// With no movement, or when a line from old to new hits the wall or scenario mask,
				// the bounds collapse to a point at oldPos. Because the checks are inclusive, both
				// axes then revert and the object stays where it was.
				if (oldPos == newPos)
				{
					return GetBoundsForExactPosition(oldPos);
				}

				bool hitWall = Physics2D.Linecast(oldPos, newPos, CombatLayers.WALL_PLUS_SCENARIO_MASK);
				if (hitWall)
				{
					return GetBoundsForExactPosition(oldPos);
				}
			}

			// An object that starts off-screen is limited only by the scene limits, and those are
			// queried with oldPos for both arguments.
			bool isInsideScreen = ScreenBounds.Get().Contains(oldPos);
			if (!isInsideScreen)
			{
				return SceneLimits.Get(oldPos, oldPos);
			}

			// KeepInsideClosestLimits uses the overlap of screen and scene bounds;
			// KeepInsideSceneBounds falls through to the scene limits alone.
			if (restriction == Restriction.KeepInsideClosestLimits)
			{
				return GetClosestLimits(oldPos, newPos);
			}

			return SceneLimits.Get(oldPos, newPos);
		}

		public static Common.Bounds GetClosestLimits(Vector3 oldPos, Vector3 newPos)
		{
			var screenBounds = ScreenBounds.Get();
			var sceneLimits = SceneLimits.Get(oldPos, newPos);
			// Takes the tightest limit on each side: the larger left and bottom, and the smaller
			// right and top.
			var limits = new Common.Bounds(
				Mathf.Max(screenBounds.left, sceneLimits.left),
				Mathf.Min(screenBounds.right, sceneLimits.right),
				Mathf.Min(screenBounds.top, sceneLimits.top),
				Mathf.Max(screenBounds.bottom, sceneLimits.bottom),
				Vector2.zero);

			return limits;
		}

		/// <summary>
		/// Uses the same per-axis revert rule as MoveTo, but against scene limits only, with no
		/// wall check and no delta time; movement is a plain offset.
		/// </summary>
		public static Vector3 RestrictPositionInsideSceneLimits(Vector3 currentPosition, Vector3 movement)
		{
			var newPos = currentPosition + movement;

			var bounds = SceneLimits.Get(currentPosition, newPos);

			if (newPos.y >= bounds.top) newPos.y = currentPosition.y;
			if (newPos.y <= bounds.bottom) newPos.y = currentPosition.y;
			if (newPos.x <= bounds.left) newPos.x = currentPosition.x;
			if (newPos.x >= bounds.right) newPos.x = currentPosition.x;

			return newPos;
		}

		private static float CalculateChatethusForSpeed(float speed)
		{
			return Mathf.Sqrt(Mathf.Pow(speed, 2) / 2);
		}
		
		private static Common.Bounds GetBoundsForExactPosition(Vector3 position)
		{
			// A zero-size box at the position, with left equal to right and top equal to bottom.
			return new Common.Bounds(position.x, position.x, position.y, position.y, position);
		}

		public enum Restriction
		{
			None,
			KeepInsideClosestLimits,
			KeepInsideSceneBounds
		}
	}
}
