/*
 * Shows and starts an assigned PlayableDirector when launched, logging an error and doing nothing
 * if none is set.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Game.CauseEffect
{
    public class EffectStartPlayable : Effect
    {
        public PlayableDirector director;

        public override void LaunchEffect()
        {
            if (!this.director)
            {
                Debug.LogError($"Missing director object in {this.name}");
                return;
            }

            Debug.Log("PLAY PLAYABLE EFFECT");
            this.director.gameObject.SetActive(true);
            this.director.Play();
        }
    }
}
