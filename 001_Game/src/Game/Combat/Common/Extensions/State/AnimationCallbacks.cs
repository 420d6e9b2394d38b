/*
 * Extension helpers that decide whether an animation callback belongs to a state: each overload
 * reports true only when the clip that fired matches the state's clip, compared by name, and, for
 * the State and StateMachineMB overloads, only while the receiver is Active.
 */
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;

namespace Game.Combat.Common.Extensions.State
{
    public static class AnimationCallbacks
    {
        public static bool ShouldAnimationCallbackBeProcessed(this ElreZo.StateMachine.State st, tk2dSpriteAnimationClip stateClip, tk2dSpriteAnimationClip clipToBeProcessed)
        {
            return st.Active && clipToBeProcessed.name == stateClip.name;
        }
        
        public static bool ShouldAnimationCallbackBeProcessed(this ElreZo.StateMachine.State st, string stateClip, string clipToBeProcessed)
        {
            return st.Active && clipToBeProcessed == stateClip;
        }
        
        public static bool ShouldAnimationCallbackBeProcessed(this ElreZo.StateMachine.StateMachineMB st, tk2dSpriteAnimationClip stateClip, tk2dSpriteAnimationClip clipToBeProcessed)
        {
            return st.Active && clipToBeProcessed.name == stateClip.name;
        }
        
        public static bool ShouldAnimationCallbackBeProcessed(this ElreZo.StateMachine.StateMachineMB st, string stateClip, string clipToBeProcessed)
        {
            return st.Active && clipToBeProcessed == stateClip;
        }
        
        /// <summary>
        /// The inline-machine overload has no Active check, so a matching name passes whatever the
        /// state's activity; callers that need that gate must apply it themselves.
        /// </summary>
        public static bool ShouldAnimationCallbackBeProcessed(this ElreZo.StateMachine.InlineFsm.State st, string stateClip, string clipToBeProcessed)
        {
            return clipToBeProcessed == stateClip;
        }
    }
}
