/*
 * Plays the boss's dwarf-catching clip and hides the dwarf; once that clip finishes, it asks the
 * brain for a new decision under the "DwarfCatch" topic.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.States {
    public class CatchDwarf : State, IConfigurable<Brain>, IConfigurable<IClipAnimator>,
        IConfigurable<Dwarf.Scripts.Dwarf> {
        private Brain _brain;
        private IClipAnimator _clipAnimator;
        private Dwarf.Scripts.Dwarf _dwarf;
        private const string CLIP_NAME = "CatchDwarf";
        private System.Action _unsubscribeFromAnimation;

        public void Configure(Brain dependency) {
            _brain = dependency;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
            // Drops the listener from any earlier configuration, so a reconfigured state reacts to
            // each clip end only once.
            _unsubscribeFromAnimation?.Invoke();
            _unsubscribeFromAnimation = _clipAnimator.AddOnFinishListener(OnAnimationTrigger);
        }

        public void Configure(Dwarf.Scripts.Dwarf dependency) {
            _dwarf = dependency;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation(CLIP_NAME);
            _brain.CheckIfNeedToPlaySound("On_Dwarf_Caught");
            // The dwarf object is disabled as soon as the catch starts, so it stays hidden for the
            // whole clip.
            _dwarf.Disable();
        }

        private void OnAnimationTrigger(string finishedAnimation) {
            // Clip-end events arrive for every animation; this filter lets through only the end of
            // CLIP_NAME, as judged by AnimationCallbacks for this state.
            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, CLIP_NAME, finishedAnimation)) {
                return;
            }

            _brain.OnDecisionNeeded("DwarfCatch");
        }
    }
}
