using Assets.Game.Combat.Common.LifeRecover;
using Game.Combat.Common;
using Game.Combat.Common.PickableBullet;
using Game.Combat.MeleeWeapons;
using Assets.Game.Combat.EffectPuddle.Poison;
using Game.Combat;
using Game.Combat.Common.Elements.EnvironmentTrap;
using Game.Combat.Common.Scripts;
using Game.Scenario.Common.ConveyorBelt;
using Game.Scenario.Common.ElectroGround;
using Game.Scenario.Common.SawTrap;
using Game.Scenario.Common.SlowGround.Scripts;
using Game.Scripts.Components.GhostSprite;
using Game.Audio;
using Game.Combat.Common.DestructibleContainer;
using Game.Combat.Common.Elements.DestructibleElement;
using Game.Combat.ExploitableElement;
using Game.Combat.ExploitableElement.Mine;
using Game.Common.Helpers;
using Game.Scenario.Common.PickUp.Scripts;
using Game.Scripts.Components.SpriteAnimations;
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

        /// <summary>A container that breaks at the first hit and leaves a can of food.</summary>
        public static DestructibleContainer Container(Vector3 position)
        {
            var container = new GameObject("Crate");
            container.transform.position = position;
            var sprite = Child(container, "Sprite");
            RastFighting.Renderer(sprite);
            RastFighting.HurtBox(sprite, new Vector2(1.4f, 1.4f));
            var breaks = container.AddComponent<DestructibleContainer>();
            breaks.destroyedSprite = Resources.Load<Sprite>("Combat/ContainerDestroyed");
            breaks.onHitSound = new AK.Wwise.Event("SFX_Punch_Car");
            var can = Life(Vector3.zero).gameObject;
            can.name = "Can";
            EngineLoop.AddResource("Combat/Can", can);
            breaks.canTemplate = can;
            return breaks;
        }

        /// <summary>A fence that a hit knocks down: its base stays, its middle and hit box go, its particles burst.</summary>
        public static DestructibleElement Fence(Vector3 position)
        {
            var fence = new GameObject("Fence");
            fence.transform.position = position;
            var particles = Child(Child(fence, "Particles"), "Splinters");
            particles.AddComponent<ParticleSystem>();
            particles.AddComponent<ParticleSystemRenderer>();
            Child(particles, "Floor");
            RastFighting.Renderer(Child(fence, "Base"));
            RastFighting.Renderer(Child(fence, "Middle"));
            RastFighting.HurtBox(Child(fence, "HitBox"), new Vector2(2f, 1.6f));
            return fence.AddComponent<DestructibleElement>();
        }

        /// <summary>A deposit that shakes at hits and only an explosion blows up.</summary>
        public static PickUpAct1 Deposit(Vector3 position)
        {
            var deposit = new GameObject("Deposit");
            deposit.transform.position = position;
            var sprite = Child(deposit, "Sprite");
            RastFighting.Renderer(sprite);
            sprite.AddComponent<SpriteAnimator>().collection = Clips.Collection(Clips.Loop("Idle"), Clips.Once("Explode", 6));
            var element = Child(deposit, "Exploitable");
            RastFighting.HurtBox(element, new Vector2(2f, 2f));
            element.AddComponent<ExploitableElement>();
            var pickUp = deposit.AddComponent<PickUpAct1>();
            pickUp.onHitButNotExplodingSound = new AudioEventDescriptor { soundEvent = "SFX_Punch_Car" };
            pickUp.disableOnExplodeAnimationEnded = true;
            return pickUp;
        }

        /// <summary>A mine that counts down (or goes off under feet) and blows up what stands around it.</summary>
        public static ExplosiveMine Mine(Vector3 position, bool countingDown)
        {
            var mine = new GameObject("Mine");
            mine.transform.position = position;
            RastFighting.Renderer(mine);
            var trigger = mine.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(0.8f, 0.4f);
            var explosive = mine.AddComponent<ExplosiveMine>();
            explosive.countingDownEnabled = countingDown;
            explosive.explosionPrefab = Explosion();
            return explosive;
        }

        /// <summary>An explosion: its clip plays as it appears and then hides it.</summary>
        static GameObject Explosion()
        {
            var explosion = new GameObject("Explosion");
            RastFighting.Renderer(explosion);
            var animator = explosion.AddComponent<SpriteAnimator>();
            animator.collection = Clips.Collection(Clips.Once("Explosion", 6));
            animator.playAnimationOnStart = "Explosion";
            explosion.AddComponent<DisableAfterAnimationFinish>();
            EngineLoop.AddResource("Combat/Explosion", explosion);
            return explosion;
        }

        /// <summary>
        /// An environment trap taking turns between its groups: a vertical electric beam, then a
        /// saw emitter that drops a saw from above down the same column.
        /// </summary>
        public static EnvironmentTrap Trap(Vector3 position, float seconds)
        {
            var trap = new GameObject("EnvironmentTrap");
            trap.transform.position = position;
            var beam = Child(trap, "Beam");
            var beamCollider = beam.AddComponent<BoxCollider2D>();
            beamCollider.isTrigger = true;
            beamCollider.size = new Vector2(0.7f, 8f);
            Renderer(Child(beam, "Sprite"), Clips.Loop("Prepared_Vertical", 2));
            var toggle = Child(trap, "Laser").AddComponent<TrapToggle>();
            toggle.colliders = new Collider2D[] { beamCollider };
            toggle.orientation = EnvironmentTrap.Orientation.Vertical;
            toggle.hitType = HitDescriptor.Type.ELECTRICITY;

            var emitter = Child(trap, "SawEmitter");
            var saws = emitter.AddComponent<SawEmitter>();
            saws.spawnPosition = Child(emitter, "Spawn").transform;
            saws.spawnPosition.localPosition = new Vector3(0f, 10f);
            saws.preparedPosition = Child(emitter, "Prepared").transform;
            saws.preparedPosition.localPosition = new Vector3(0f, 6f);
            saws.sawPrefab = Saw();

            var environmentTrap = trap.AddComponent<EnvironmentTrap>();
            environmentTrap._trapGroups = new[]
            {
                new TrapGroup { elements = new TrapElement[] { toggle }, duration = (int)seconds },
                new TrapGroup { elements = new TrapElement[] { saws }, duration = (int)seconds },
            };
            return environmentTrap;
        }

        /// <summary>A saw: its spinning sprite, hit box, ghost trail and shadow.</summary>
        public static GameObject Saw()
        {
            var saw = new GameObject("Saw");
            Renderer(Child(saw, "Sprite"), Clips.Loop("Stopped", 2), Clips.Loop("Launched", 2));
            var hitBox = Child(saw, "HitBox");
            hitBox.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            hitBox.AddComponent<HitBoxComponent>().isStrong = true;
            var trail = Child(saw, "GhostTrail");
            trail.AddComponent<GhostTrail>();
            Child(Child(trail, "Sprites"), "Ghost").AddComponent<GhostSprite>();
            RastFighting.Renderer(Child(saw, "Shadow"));
            var component = saw.AddComponent<Saw>();
            component.spawnSound = new AK.Wwise.Event("SFX_Saw_Spawn");
            component.hitSound = new AK.Wwise.Event("SFX_Saw_Hit");
            EngineLoop.AddResource("Combat/Saw", saw);
            return saw;
        }

        /// <summary>Electrified ground: feet on its hit box get an electric hit, every two seconds.</summary>
        public static ElectroGroundHandler ElectroGround(Vector3 position, Vector2 size)
        {
            var ground = new GameObject("ElectroGround");
            ground.transform.position = position;
            var box = Child(ground, "HitBox").AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            return ground.AddComponent<ElectroGroundHandler>();
        }

        /// <summary>Mud that halves the speed of the feet in it.</summary>
        public static SlowArea SlowArea(Vector3 position, Vector2 size)
        {
            var area = new GameObject("SlowArea");
            area.transform.position = position;
            var box = area.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            return area.AddComponent<SlowArea>();
        }

        /// <summary>A conveyor belt carrying the feet on it to the right.</summary>
        public static ConveyorBelt ConveyorBelt(Vector3 position, Vector2 size)
        {
            var belt = new GameObject("ConveyorBelt");
            belt.transform.position = position;
            var box = belt.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            Renderer(Child(belt, "Sprite"), Clips.Loop("Left", 2), Clips.Loop("Right", 2));
            return belt.AddComponent<ConveyorBelt>();
        }

        /// <summary>A poison puddle: the feet in it slow down and are poisoned until they leave.</summary>
        public static PoisonPuddle Puddle(Vector3 position)
        {
            var puddle = new GameObject("PoisonPuddle");
            puddle.transform.position = position;
            Renderer(puddle, Clips.Loop("Idle1", 2), Clips.Loop("Idle2", 2));
            var box = puddle.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(3f, 1f);
            return puddle.AddComponent<PoisonPuddle>();
        }

        /// <summary>A sprite renderer with an animator of the given clips.</summary>
        static SpriteAnimator Renderer(GameObject go, params SpriteAnimator.Animation[] clips)
        {
            RastFighting.Renderer(go);
            var animator = go.AddComponent<SpriteAnimator>();
            animator.collection = Clips.Collection(clips);
            return animator;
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
