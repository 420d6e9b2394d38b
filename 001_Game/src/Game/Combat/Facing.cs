/*
 * Treats the sign of a transform's local x scale as its facing: positive is RIGHT (1) and negative
 * is LEFT (-1). To, ToDirection and Flip rewrite only that sign and keep the size of scale.x.
 * GetDirOf and IsFacingRight read the sign back. The GetRelativeFacingDir overloads compare x
 * positions only and ignore y and z.
 */
using UnityEngine;

namespace Game.Combat
{
	public static class Facing
	{
		public const int LEFT = -1;
		public const int RIGHT = 1;


		public static void To(this Transform transform, Vector3 targetPosition)
		{
			Vector3 scale = transform.localScale;
			float currentDirection = Mathf.Abs(scale.x);
			// When both x values are equal the else branch runs, so the transform faces left.
			if (transform.position.x < targetPosition.x)
			{
                scale.x = currentDirection;
			}
			else
			{
				scale.x = -currentDirection;
			}

			transform.localScale = scale;
		}

		public static void ToDirection(this Transform transform, float direction)
		{
			// Unity's Mathf.Sign returns 1 for zero, so a direction of 0 faces right, just like
			// any positive value.
			int dir = (int) Mathf.Sign(direction);
			Vector3 scale = transform.localScale;
			scale.x = Mathf.Abs(scale.x) * dir;
			transform.localScale = scale;
		}

		public static void Flip(Transform tr)
		{
			bool isRight = IsFacingRight(tr);
			int currentDir = Mathf.Abs(GetDirOf(tr));
			// currentDir is always 1 after Abs, so this sets -1 when facing right and 1 otherwise.
			ToDirection(tr, isRight ? -currentDir : currentDir);
		}

		public static bool IsFacingRight(Transform tr)
		{
			return (int)Mathf.Sign(GetDirOf(tr)) == RIGHT;
		}

		public static int GetDirOf(this Transform transform)
		{
			return (int)Mathf.Sign(transform.localScale.x);
		}

		public static int GetRelativeFacingDir(Transform element, Transform target)
		{
			return GetRelativeFacingDir(element, target.position);
		}

		public static int GetRelativeFacingDir(Transform element, Vector3 destination)
		{
			return GetRelativeFacingDir(element.position, destination);
		}

		public static int GetRelativeFacingDir(Vector3 source, Vector3 destination)
		{
			// Returns -1 when the source is left of the destination and 1 otherwise, including
			// equal x. That is the negation of the facing needed to look at the destination, which
			// IsFacing depends on.
			return source.x < destination.x ? -1 : 1;
		}

		public static bool IsFacing(Transform source, Transform target)
		{
			var dirSource = GetRelativeFacingDir(source, target);
			var dirTarget = GetDirOf(source);

			// With that opposite sign, true means the source is facing toward the target.
			return dirSource == -dirTarget;
		}
	}
}
