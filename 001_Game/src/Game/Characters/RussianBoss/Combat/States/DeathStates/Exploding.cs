/*
 * Boss death state. On enter it plays the death sound, starts the "Death" clip and at once tells
 * the death director it has exploded, without waiting for the clip to finish.
 */
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States.DeathStates
{
    public class Exploding : State, 
        IConfigurable<IClipAnimator>,
        IConfigurable<IDeathDirector>
    {
        IClipAnimator _clipAnimator;
        IClip _clip;

        IDeathDirector _deathDirector;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clip = dependency.GetClipByName("Death");
        }
        
        public void Configure(IDeathDirector dependency)
        {
            _deathDirector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            AudioService.PlaySound("SFX_Russian_Death");
            this._clipAnimator.PlayAnimation(_clip);
            // Called in the same frame the clip starts, since no finish listener is registered
            // here.
            _deathDirector.OnExploded();
        }
    }
}
