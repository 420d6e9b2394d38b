using Assets.Game.Combat.Common.LifeRecover;
using Game.Combat.Common;
using Game.Combat.Common.PickableBullet;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The elements a combat scene places in the fight: a cliff the fighters fall into (with the
    /// point the player climbs back to), pickups, breakables, exploitable elements and hazards.
    /// </summary>
    public static class CombatElements
    {
        /// <summary>A cliff: a box on the Cliff layer, and its "RecoverPoint".</summary>
        public static BoxCollider2D Cliff(Vector3 center, Vector2 size, Vector3 recoverPoint)
        {
            var cliff = new GameObject("Cliff") { layer = LayerSettings.Layer("Cliff") };
            cliff.transform.position = center;
            var box = cliff.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            Child(cliff, "RecoverPoint").transform.position = recoverPoint;
            return box;
        }

        /// <summary>Something on the floor that the grab button picks up: a box on the Pickable layer.</summary>
        static GameObject Pickable(string name, Vector3 position)
        {
            var pickable = new GameObject(name) { layer = LayerSettings.Layer("Pickable") };
            pickable.transform.position = position;
            var box = pickable.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(1f, 0.6f);
            return pickable;
        }

        /// <summary>A bullet to pick up: its sprite, particles and shadow.</summary>
        public static PickableBullet Bullet(Vector3 position)
        {
            var bullet = Pickable("PickableBullet", position);
            RastFighting.Renderer(Child(bullet, "Sprite"));
            Child(bullet, "Particle System").AddComponent<ParticleSystem>();
            RastFighting.Renderer(Child(bullet, "Shadow"));
            return bullet.AddComponent<PickableBullet>();
        }

        /// <summary>Food that gives back a quarter of the player's life.</summary>
        public static LifeRecover Life(Vector3 position)
        {
            var food = Pickable("LifeRecover", position);
            RastFighting.Renderer(food);
            return food.AddComponent<LifeRecover>();
        }
    }
}
