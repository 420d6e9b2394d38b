/*
 * Spawning state that walks the NPC toward the spawning state's target point while it fades from
 * black to full color, with hit reception off. The brain is told SpawningDone once the NPC is
 * within 0.1 units of the target or six seconds have passed, and exiting restores hits and white
 * color.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Spawning
{
    public class WalkingFromFront : State, IConfigurable<NonPlayableCharacters.Scripts.Combat.INpcCombatBrain>,
        IConfigurable<Game.Scripts.Components.ClipAnimators.IClipAnimator>, IConfigurable<Selector>, IConfigurable<SpawningState>
    {
        private IClipAnimator _clipAnimator;
        private NonPlayableCharacters.Scripts.Combat.INpcCombatBrain _brain;
        private Selector _selector;
        private SpawningState _spawningState;

        public void Configure(NonPlayableCharacters.Scripts.Combat.INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(SpawningState dependency)
        {
            _spawningState = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _selector.SpriteRenderer.color = Color.black;
            _selector.HitReceiver.Disable(true);
            _clipAnimator.PlayAnimation("Walk");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // Brightness rises by one per second since entry: 0.5 s gives mid grey, and after 1 s
            // the color is white.
            float alpha = TimeSinceStarted / 1;
            _selector.SpriteRenderer.color = new Color(alpha, alpha, alpha, 1);

            Vector3 vector3Value = _spawningState.vector3Value;
            // z is zeroed so that movement and the distance check ignore depth.
            vector3Value.z = 0;
            _selector.MoveTo(vector3Value, 5);
            // The condition is checked on every update, so SpawningDone is requested each frame
            // until the state is left.
            if (!(Vector3.Distance(_selector.Position, vector3Value) > 0.1f) || TimeSinceStarted >= 6)
            {
                _brain.OnDecisionNeeded("SpawningDone");
            }
        }

        public override void PerformExit()
        {
            _selector.HitReceiver.Enable();
            _selector.SpriteRenderer.color = Color.white;
        }
    }
}
