/*
 * Effect whose launch runs the EffectChangeScene component on the same object, which must be
 * present.
 */
using UnityEngine;
using Game.Combat;
using Game.Combat.Common;

namespace Game.Scenario.ClayBar
{
    public class EndSceneEffect : Effect
    {
        public GameObject demoEndGameObject;

        public override void LaunchEffect()
        {
            GetComponent<EffectChangeScene>().ExecuteEffect();

        }
    }
}
