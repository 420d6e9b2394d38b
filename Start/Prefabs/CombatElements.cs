using Assets.Game.Combat.Common.LifeRecover;
using Game.Combat.Common;
using Game.Combat.Common.PickableBullet;
using Game.Combat.MeleeWeapons;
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

        /// <summary>
        /// A pipe to pick up and fight with: its sprite with the swing, throw and air hit boxes, and
        /// the pickable collider; it breaks after a few hits.
        /// </summary>
        public static MeleeWeapon Pipe(Vector3 position)
        {
            var pipe = new GameObject("Pipe");
            pipe.transform.position = position;
            var sprite = Child(pipe, "Sprite");
            RastFighting.Renderer(sprite);
            RastFighting.HitBox(sprite, "HitBox", new Vector2(0.8f, 0f), new Vector2(2f, 1.2f)).gameObject.SetActive(true);
            RastFighting.HitBox(sprite, "ThrowHitBox", Vector2.zero, new Vector2(1.2f, 0.8f)).gameObject.SetActive(true);
            RastFighting.HitBox(sprite, "AirAttackHitBox", new Vector2(0.8f, -0.4f), new Vector2(2f, 1.6f)).gameObject.SetActive(true);
            var collider = Pickable("PickableCollider", position);
            collider.transform.SetParent(pipe.transform, true);
            collider.AddComponent<PickableMeleeWeapon>();
            pipe.AddComponent<ZIndexSingle>();
            var weapon = pipe.AddComponent<MeleeWeapon>();
            weapon.durability = 3;
            weapon.attackTransitionEventSound = new AK.Wwise.Event("SFX_Whoosh");
            weapon.hitEventSound = new AK.Wwise.Event("SFX_Pipe_Hit");
            weapon.breakSound = new AK.Wwise.Event("SFX_Pipe_Break");
            weapon.enemyDeadEvent = new AK.Wwise.Event("SFX_Pipe_Hit");
            return weapon;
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
