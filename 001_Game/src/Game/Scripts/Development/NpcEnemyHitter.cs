/*
 * Debug-only cheat component. In development builds it shows its Canvas child and listens for Left
 * Control shortcuts; in other builds it destroys its own GameObject on Awake. Ctrl+Q sends one
 * shared huge-damage hit to every NpcCombatFSM in the scene and to one Vulnerable. Ctrl+Z fills
 * the player's special attack bar.
 */
using Game.Characters.RussianBoss.Combat.States.HitGroundStates;
using Game.Combat;
using Game.Combat.Common;
using NonPlayableCharacters.Combat;
using UnityEngine;

namespace Game.Scripts.Development
{
    public class NpcEnemyHitter : MonoBehaviour
    {
         private void Awake()
         {
             if (Debug.isDebugBuild)
             {
                 transform.Find("Canvas").gameObject.SetActive(true);
             }
             else Destroy(gameObject);
         }

         void Update()
         {
             // Guards the shortcuts against non-debug builds independently of the Awake check.
             if (!Debug.isDebugBuild) return;
             
             if(Input.GetKey(KeyCode.LeftControl))
             {
                 // GetKeyDown fires once per press, while the Z check below uses GetKey and
                 // refills the bar on every frame the key is held.
                 if(Input.GetKeyDown(KeyCode.Q))
                 {
                     KillAllActiveEnemies();
                 }
                 
                 if (Input.GetKey(KeyCode.Z))
                 {
                     FillSpecialAttackBar();
                 }
             }
         }
 
         void KillAllActiveEnemies()
         {
             var enemies = FindObjectsOfType<NpcCombatFSM>();
             Debug.Log($"Killing {enemies.Length} enemies");
             // One hit descriptor is built here and reused for every target.
             var hitInfo = HitDescriptor.HugeDamage(AttackRegistry.GenerateAttackId("Auto_Huge_Damage"), 1, transform, HitDescriptor.Type.MELEE);
             foreach (var hittable in enemies) 
             {
                 // Each enemy is hit inside its own try, so a failing OnHit is only logged and the
                 // loop goes on to the next enemy.
                 try
                 {
                     hittable.OnHit(hitInfo);
                     Debug.Log($"Huge damage to {hittable._selector.Character.name} {hittable.enemyType}");
                 }
                 catch
                 {
                     Debug.Log("Error adding damage to "+hittable._selector.Character.name);
                 }
             }
             
             // FindObjectOfType returns a single Vulnerable, so at most one such object is hit.
             Vulnerable boss = FindObjectOfType<Vulnerable>();
             if (boss)
             {
                 boss.OnHit(hitInfo);
             }
         }
 
         private static void FillSpecialAttackBar()
         {
             SelectorsManager.Player.CombatFSM.specialAttackLevel.FullCharge();
         }
    }
}
