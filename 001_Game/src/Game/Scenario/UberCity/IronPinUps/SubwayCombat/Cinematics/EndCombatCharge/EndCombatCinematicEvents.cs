/*
 * Public handlers for the end-of-combat dash cinematic. They start a ghost trail from this
 * object's sprite renderer in a purple, cyan or red tint, and turn it off when the boss's dash
 * attack ends. Rast's dash also plays the roof-breaking sound.
 */
using UnityEngine;
using Game.Scripts.Components.GhostSprite;
using Services.Audio;

namespace Game.Scenario.UberCity.IronPinUps.SubwayCombat.Cinematics.EndCombatCharge
{    
    public class EndCombatCinematicEvents : MonoBehaviour
    {
        public GhostTrail ghostTrail;
        
        public void OnRastStartDash()
        {
            AudioService.PlaySound("SFX_Ch5_IronPinups_Boss_BreakRoof");
            ghostTrail.SpawnWith(GetComponent<SpriteRenderer>(), 0.02f, new Color(0.337254903f, 0.0f, 0.6784314f), 0.2f, 0.3f);
        }
    
        public void OnBossStartDash()
        {
            ghostTrail.SpawnWith(GetComponent<SpriteRenderer>(), 0.02f, Color.cyan, 0.2f, 0.3f);
        }
    
        public void OnBossEndDashAttack()
        {
            ghostTrail.Deactivate();
        }
        
        public void OnRastGotHit()
        {
            ghostTrail.SpawnWith(GetComponent<SpriteRenderer>(), 0.02f, Color.red, 1, 0.3f);
        }
    }
}
