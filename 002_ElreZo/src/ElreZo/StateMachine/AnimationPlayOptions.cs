/*
 * Describes which animator clip a state change plays and at what speed, with factories for
 * forward, backward and clip-less playback. IsEmpty detects the clip-less marker by its name.
 */
namespace ElreZo.StateMachine
{
	public struct AnimationPlayOptions
	{
		public const 		string NO_ANIMATION   = "NO_ANIMATION";

		const 				float NORMAL_SPEED    = 1.0f;

		public string 		clipName;
		public float 		speed;

		public AnimationPlayOptions(string clipName, float speed)
		{
			this.clipName = clipName;
			this.speed    = speed;
		}

		public static AnimationPlayOptions CreateNormal(string clipName)
		{
			return new AnimationPlayOptions(clipName, NORMAL_SPEED);
		}

		public static AnimationPlayOptions CreatePlayBackwards(string clipName)
		{
			return new AnimationPlayOptions(clipName, -1);
		}

		public static AnimationPlayOptions CreateWithoutClip()
		{
			// The clip-less options carry the same speed of -1 as CreatePlayBackwards, so only the
			// clip name, through IsEmpty, tells them apart.
			return new AnimationPlayOptions(NO_ANIMATION, -1);
		}

		public bool IsEmpty()
		{
			return clipName == NO_ANIMATION;
		}
	}
}
