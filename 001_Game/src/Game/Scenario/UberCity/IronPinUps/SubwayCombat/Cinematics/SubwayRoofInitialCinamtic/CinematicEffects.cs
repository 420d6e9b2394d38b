/*
 * Sound hooks for the rooftop cinematic. OnRastHitGround plays the bounce sound only on its first
 * call per instance, because _alreadyHitGround is never cleared. OnBossAppearsWithSmoke does
 * nothing.
 */
using Services.Audio;

using UnityEngine;

namespace Game.Scenario.UberCity.IronPinUps.SubwayCombat.Cinematics.SubwayRoofInitialCinamtic
{
    public class CinematicEffects :
        MonoBehaviour
    {
        private bool _alreadyHitGround;

        public void OnRastHitGround()
        {
            if (_alreadyHitGround)
            {
                return;
            }

            _alreadyHitGround = true;
            AudioService.PlaySound("SFX_Ch5_IronPinups_Boss_Rooftop_RastBounce");
        }

        public void OnBossAppearsWithSmoke()
        {
        }
    }
}
