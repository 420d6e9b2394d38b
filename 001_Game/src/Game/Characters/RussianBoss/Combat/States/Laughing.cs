/*
 * Plays the laughing animation, leaves the state when it finishes, and turns the boss toward the
 * screen centre on entry.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Player.States;
using ElreZo.StateMachine;

namespace Game.Characters.RussianBoss.Combat.States
{
    public class Laughing : ChangeStateOnAnimationFinish, IConfigurable<Selector>
    {
        private Selector _selector;

        public void Configure(Selector dependency) {
            _selector = dependency;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            _selector.FaceTo(ScreenBounds.Get().center);
        }
    }
}
