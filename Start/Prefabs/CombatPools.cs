using EZObjectPools;
using Game.Combat.Bullets;
using Game.Combat.Common;
using Game.Combat.DialogBox.Scripts;
using Game.Combat.Common.PickableBullet;
using Game.Combat.Selectors;
using Game.Common.Helpers;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The pools a combat scene holds: "Pools" with the hit effects (normal, strong, bloody) that
    /// Selectors.Pools finds by name (with the bullets, pickable bullets and in-game dialog boxes), and "EnemyPools" with a pool of each enemy the waves spawn.
    /// </summary>
    public static class CombatPools
    {
        public static GameObject Build(params GameObject[] enemies)
        {
            var pools = new GameObject("Pools");
            foreach (var name in new[] { "Effects", "StrongEffects", "BloodEffects" })
            {
                var effects = Child(pools, name);
                Pool(effects, "Hit", Effect(name), 4);
                effects.AddComponent<HitEffectPool>();
            }

            var bullets = Child(pools, "Bullets");
            Pool(bullets, "Bullet", Bullet(), 6);
            bullets.AddComponent<BulletPool>();

            var pickable = Child(pools, "PickableBullets");
            var bullet = CombatElements.Bullet(Vector3.zero).gameObject;
            EngineLoop.AddResource("Combat/PickableBullet", bullet);
            Pool(pickable, "Bullets", bullet, 3);
            pickable.AddComponent<PickableBulletPool>();

            var dialogs = Child(pools, "InGameDialogBox");
            var box = new GameObject("InGameDialogBox");
            box.AddComponent<InGameDialogBox>().text = Child(box, "Text").AddComponent<TMPro.TextMeshPro>();
            EngineLoop.AddResource("Combat/InGameDialogBox", box);
            // It grows when all its boxes are out: a line asked for again while shown (the stairs'
            // bullies' lines, asked for at each frame the camera stands at the stairs) takes a box
            // of its own and leaves the next line one.
            Pool(dialogs, "Boxes", box, 3).AutoResize = true;
            dialogs.AddComponent<InGameDialogBoxPool>();

            var enemyPools = new GameObject("EnemyPools");
            foreach (var enemy in enemies) Pool(enemyPools, enemy.name, enemy, 3);
            return pools;
        }

        /// <summary>A pool of copies of the template, made as the scene wakes.</summary>
        public static EZObjectPool Pool(GameObject parent, string name, GameObject template, int size)
        {
            var pool = Child(parent, name).AddComponent<EZObjectPool>();
            pool.Template = template;
            pool.PoolSize = size;
            pool.InstantiateOnAwake = true;
            return pool;
        }

        /// <summary>A bullet: its sprite with the hit box under "HitBoxes", and its shadow.</summary>
        public static GameObject Bullet()
        {
            var bullet = new GameObject("Bullet");
            var sprite = Child(bullet, "Sprite");
            RastFighting.Renderer(sprite);
            RastFighting.HitBox(Child(sprite, "HitBoxes"), "Bullet", Vector2.zero, new Vector2(0.6f, 0.3f)).gameObject.SetActive(true);
            RastFighting.Renderer(Child(bullet, "Shadow")).gameObject.AddComponent<CombatShadow>();
            bullet.AddComponent<Bullet>();
            EngineLoop.AddResource("Combat/Bullet", bullet);
            return bullet;
        }

        /// <summary>A hit effect: a sprite whose clip plays once as it appears and then hides it.</summary>
        static GameObject Effect(string name)
        {
            var effect = new GameObject(name + "Hit");
            RastFighting.Renderer(effect);
            var animator = effect.AddComponent<SpriteAnimator>();
            animator.collection = Clips.Collection(Clips.Once("Hit", 3));
            animator.playAnimationOnStart = "Hit";
            effect.AddComponent<DisableAfterAnimationFinish>();
            EngineLoop.AddResource("Combat/" + effect.name, effect);
            return effect;
        }
    }
}
