/*
 * Gives static access to the scene's object pools, which are all named children of a GameObject
 * called Pools. LoadContainer finds that object by name and caches it. Each pool accessor then
 * looks up its child by name and fetches the component again on every access, so repeated calls
 * repeat both lookups.
 */
using Game.Combat.Bones;
using Game.Combat.Bullets;
using Game.Combat.Common.PickableBullet;
using Game.NonPlayableCharacters.IP_Ninjaka.Projectile;
using UnityEngine;
using Game.Common.MessagePointer;

namespace Game.Combat.Selectors
{
	public static class Pools
    {
        private const string POOL_CONTAINER_NAME = "Pools";
  
        private static GameObject _poolContainer;
  
        static GameObject LoadContainer()
        {
            // GameObject's != uses Unity's overloaded comparison, so a destroyed container is
            // searched for again.
            if (_poolContainer != null)
            {
                return _poolContainer;
            }
            
            // Find returns only an active object named Pools. When none exists the result is null,
            // the next call searches again, and the accessors below fail when they read its
            // transform.
            _poolContainer = GameObject.Find(POOL_CONTAINER_NAME);
            return _poolContainer;
        }

        public static class Effects
        {
            /// <summary>
            /// The child names must match the hierarchy under Pools exactly; a missing child makes
            /// Find return null and the GetComponent call throw.
            /// </summary>
            public static HitEffectPool Hits => LoadContainer().transform.Find("Effects").GetComponent<HitEffectPool>();
            
            public static HitEffectPool StrongHits => LoadContainer().transform.Find("StrongEffects").GetComponent<HitEffectPool>();
            
            public static HitEffectPool BloodyHits => LoadContainer().transform.Find("BloodEffects").GetComponent<HitEffectPool>();
        }

        public static class Bullet
        {
            public static BulletPool Bullets => LoadContainer().transform.Find("Bullets").GetComponent<BulletPool>();
            
            public static NinjakaProjectilePool NinjakaProjectiles => LoadContainer().transform.Find("NinjakaProjectiles").GetComponent<NinjakaProjectilePool>();
        }

        public static class Puddles
        {
            public static Assets.Game.Combat.EffectPuddle.Poison.EffectsPuddlePool Poison =>
            LoadContainer().transform.Find("EffectPuddles").GetComponent<Assets.Game.Combat.EffectPuddle.Poison.EffectsPuddlePool>();
        }

        public static class Proyectile
        {
            public static ProyectilePool Proyectiles => LoadContainer().transform.Find("Proyectiles").GetComponent<ProyectilePool>();
        }
        
        public static class InGameDialogBox
        {
            public static InGameDialogBoxPool InGameDialog => LoadContainer().transform.Find("InGameDialogBox").GetComponent<InGameDialogBoxPool>();
        }
        
        public static class MessagePointers
        {
            public static MessagePointerPool MessagePointer => LoadContainer().transform.Find("MessagePointers").GetComponent<MessagePointerPool>();
        }
        
        public static class PickableBullets
        {
            public static void SpawnOne(Vector3 position)
            {
                // The pool is looked up again on every spawn.
                var pool = LoadContainer().transform.Find("PickableBullets").GetComponent<PickableBulletPool>();
                pool.SpawnBulletAt(position);
            }

            public static void HideAll()
            {
                var container = LoadContainer().transform.Find("PickableBullets");
                var totalBullets = container.childCount;
                // Deactivates every child directly instead of going through the pool component.
                for (var i = 0; i < totalBullets; i++)
                {
                    container.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        public static class BoneParticles
        {
            /// <summary>
            /// facingDir is passed to SpawnBonesAt unchanged.
            /// </summary>
            public static void SpawnOne(Vector3 position, int facingDir) => LoadContainer().transform.Find("BoneParticles").GetComponent<BoneParticlesPool>().SpawnBonesAt(position, facingDir);
        }
    }
}
