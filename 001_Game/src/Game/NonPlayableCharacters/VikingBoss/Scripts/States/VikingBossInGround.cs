/*
 * Boss state in which it stays in the ground for a time set by the brain's fury level, then
 * reports to the brain.
 */
using Game.Common;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using Game.Combat.Common;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.States
{
    public class VikingBossInGround : State, IConfigurable<IClipAnimator>, IConfigurable<Brain>
    {
        private const string CLIP_NAME = "InTheGround";
        
        private IClipAnimator _clipAnimator;
        private Brain _brain;
        private float _timeToWait;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }

        public void Configure(Brain dependency)
        {
            _brain = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Higher fury shortens the stay: level 0 waits 2 seconds, level 1 waits 1 second,
            // level 2 waits 0.5 seconds, and any other level falls back to 2 seconds.
            switch (_brain.CurrentFuryLevel)
            {
                case 0:
                    _timeToWait = 2f;
                    break;
                case 1:
                    _timeToWait = 1f;
                    break;
                case 2:
                    _timeToWait = 0.5f;
                    break;
                default:
                    _timeToWait = 2f;
                    break;
            }
            
            // The wait is fixed before the clip starts, so the clip's length does not affect it.
            _clipAnimator.PlayAnimation(CLIP_NAME, 0);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (TimeSinceStarted < _timeToWait)
            {
                return;
            }

            // Called on every update once the wait is over, for as long as this state stays
            // current.
            _brain.OnTimeInGroundFinished();
        }
    }
}
