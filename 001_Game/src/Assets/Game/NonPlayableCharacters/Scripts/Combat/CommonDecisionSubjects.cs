/*
 * Holds the decision-topic keys as string constants; each is a fixed text value that can be
 * referenced by name instead of being retyped at each use.
 */
namespace Assets.Game.NonPlayableCharacters.Scripts.Combat
{
    
    /// <summary>
    /// Each constant is the whole key text, separators included. The entries mix underscores and
    /// hyphens, so a key has to be copied exactly as written rather than rebuilt from a shared
    /// pattern.
    /// </summary>
    public class CommonDecisionSubjects
    {
        public const string PathNotAvailable = "DecisionTopic_PathNotAvailable";
        public const string DecisionTimePassed = "DecisionTopic_DecisionTimePassed";
        public const string DecisionPathCompleted = "DecisionTopic_PathCompleted";
        public const string AlignedWithTarget = "DecisionTopic_Aligned-With-Target";
        public const string EnemyWithinReach = "DecisionTopic_Enemy-Within-Reach";
        public const string KeepDistanceCompleted = "DecisionTopic_Keep-Distance-Completed";
        public const string FollowingTargetTimedOut = "DecisionTopic-Following-Target-TimedOut";
        public const string FollowingTargetCompleted = "DecisionTopic-Following-Target-Completed";

        public const string ApproachingTargetTimePassed = "DecisionTopic-Approachingtarget-Time-Passed";
        public const string WaitingTimePassed = "DecisionTopic-Waiting-Time-Passed";
    }
    
}
