/*
 * Public handlers for the boss smoke cinematic; disappearing and reappearing both play the same
 * smoke bomb sound, with no object passed to the audio call.
 */
using UnityEngine;
using Services.Audio;

namespace Game.Scenario.UberCity.IronPinUps.SubwayCombat.Cinematics.BossApearsBehind
{    
    public class CinematicEvents : MonoBehaviour
    {
        public void OnBossDisappearsWithSmoke()
        {
            AudioService.PlaySound("SFX_IronPinups_Boss_SmokeBomb");
        }
        
        public void OnBossAppearsWithSmoke()
        {
            AudioService.PlaySound("SFX_IronPinups_Boss_SmokeBomb");
        }
    }
}
