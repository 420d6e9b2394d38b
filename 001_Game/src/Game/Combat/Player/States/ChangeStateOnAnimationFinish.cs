/*
 * A state that plays one named clip and, when that clip finishes while the state is active,
 * switches the given machine to the target state. Configure looks up the clip and registers the
 * finish listener once. An empty animation name makes the state log a warning and transition at
 * once on enter.
 */
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
    public class ChangeStateOnAnimationFinish : State, IConfigurable<IClipAnimator>
    {
        public string animationName = string.Empty;
        public StateMachineMB stateMachine;
        public GameObject targetState;

        private IClipAnimator _clipAnimator;
        private IClip _clip;

        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
            _clip = _clipAnimator.GetClipByName(animationName);
            ConfigureAnimationFinishCallback();
        }

        private void ConfigureAnimationFinishCallback()
        {
            _clipAnimator.AddOnFinishListener(finishedAnimationName =>
            {
                // The listener stays registered after this state exits, so the Active check keeps
                // finishes that arrive while other states run from triggering the transition.
                if (!Active || !finishedAnimationName.Equals(animationName))
                    return;

                GoToTargetState();
            });
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            if (animationName.Equals(string.Empty))
            {
                Debug.LogWarning($"Animation state from object {name} does not have animation configured, triggering transition");
                GoToTargetState();
                return;
            }
            _clipAnimator.PlayAnimation(_clip);
        }

        void GoToTargetState()
        {
            // The transition uses the target GameObject's name as the state key.
            stateMachine.SetCurrentState(targetState.name);
        }
    }
}
