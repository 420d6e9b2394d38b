using EZObjectPools;
using Game.BikeFight.Enemies.Scripts;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.Components.SpriteBlinker;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// What the bike fight shares: the projectile pool ("Pools/Proyectiles"), the enemy vehicles
    /// (a VehicleNpcStateMachine that wanders, aligns and charges or aims and shoots, and dies) and
    /// the parts the player's ride uses too (animated sprites, the VehicleLifeBox, the muzzles).
    /// </summary>
    public static class Vehicles
    {
        /// <summary>The half width of a vehicle's life box; muzzles stand beyond it, so a vehicle never shoots itself.</summary>
        const float HalfWidth = 0.8f;

        /// <summary>"Pools/Proyectiles": a ProyectilePool over one pool of bullets that move along x and hit life boxes.</summary>
        public static ProyectilePool Pool()
        {
            var pools = GameObject.Find("Pools") ?? new GameObject("Pools");
            var proyectiles = Child(pools, "Proyectiles");
            var bullet = Child(proyectiles, "Proyectile");
            bullet.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var box = bullet.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.3f, 0.1f);
            Child(bullet, "Sprite").AddComponent<SpriteRenderer>();
            bullet.AddComponent<Proyectile>();
            bullet.SetActive(false);
            var pool = Child(proyectiles, "Bullets").AddComponent<EZObjectPool>();
            pool.Template = bullet;
            pool.PoolSize = 20;
            pool.AutoResize = true;
            return proyectiles.AddComponent<ProyectilePool>();
        }

        /// <summary>An enemy vehicle: its character, body, life box, rider and bike sprites, and the machine's states, wandering first.</summary>
        public static VehicleNpcStateMachine Biker(string name, Vector3 position, bool melee, bool shoot, int life = 3)
        {
            var biker = new GameObject(name);
            biker.transform.position = position;
            var character = biker.AddComponent<GameCharacter>();
            character.characterName = name;
            character.characterTeam = "Enemies";
            character.maxLife = life;
            biker.AddComponent<Rigidbody2D>().gravityScale = 0f;
            biker.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.5f);
            LifeBox(biker);
            var sprite = Sprite(biker, "Sprite", WanderState.IDLE, AlignState.ALIGN, ChargeState.ATTACK_UP_ANIM, ChargeState.ATTACK_DOWN_ANIM,
                AimState.AIM_RIGHT, AimState.AIM_LEFT, ShootState.SHOOT_RIGHT, ShootState.SHOOT_LEFT, DeathState.DEATH_ANIM);
            // The hit flash: a blink shader on the rider's own material, on for a tenth of a second a hit.
            sprite.GetComponent<SpriteRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            var blinker = sprite.AddComponent<SpriteBlinker>();
            blinker.blinkShader = Shader.Find("Sprites/Blink");
            blinker.enabled = false;
            sprite.AddComponent<DamageEffect>().damageEffect = blinker;
            Sprite(biker, "Bike", DeathState.DEATH_ANIM);

            var states = Child(biker, "States");
            Child(states, nameof(WanderState)).AddComponent<WanderState>();
            var meleeMachine = Child(states, nameof(MeleeStateMachine));
            var meleeStates = Child(meleeMachine, "States");
            Child(meleeStates, nameof(AlignState)).AddComponent<AlignState>();
            Child(meleeStates, nameof(ChargeState)).AddComponent<ChargeState>();
            Gameplay.Nested<MeleeStateMachine>(meleeMachine);
            var rangeMachine = Child(states, nameof(ShootRangeStateMachine));
            var rangeStates = Child(rangeMachine, "States");
            Child(rangeStates, nameof(AimState)).AddComponent<AimState>();
            var shootState = Child(rangeStates, nameof(ShootState));
            Muzzle(shootState, "Right", 1);
            Muzzle(shootState, "Left", -1);
            var shooting = shootState.AddComponent<ShootState>();
            shooting.shootTime = 0.5f;
            shooting.shootBullets = 3;
            shooting.timeBetweenBullets = 0.3f;
            Gameplay.Nested<ShootRangeStateMachine>(rangeMachine);
            Child(states, nameof(DeathState)).AddComponent<DeathState>();

            var machine = biker.AddComponent<VehicleNpcStateMachine>();
            machine.melee = melee;
            machine.shoot = shoot;
            machine.initialStateName = nameof(WanderState);
            return machine;
        }

        /// <summary>A child with a sprite and a SpriteAnimator holding the named clips.</summary>
        public static GameObject Sprite(GameObject parent, string name, params string[] clips)
        {
            var sprite = Child(parent, name);
            sprite.AddComponent<SpriteRenderer>();
            sprite.AddComponent<SpriteAnimator>().collection = Rast.Animations(clips);
            return sprite;
        }

        /// <summary>The trigger box through which projectiles damage the vehicle's character.</summary>
        public static void LifeBox(GameObject vehicle)
        {
            var box = Child(vehicle, "LifeBox");
            var collider = box.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;
            collider.size = new Vector2(HalfWidth * 2f, 0.8f);
            box.AddComponent<VehicleLifeBox>();
        }

        /// <summary>A point the vehicle shoots from, on its left (-1) or right (1) beyond its life box.</summary>
        public static Transform Muzzle(GameObject parent, string name, int side)
        {
            var muzzle = Child(parent, name).transform;
            muzzle.localPosition = new Vector3(side * (HalfWidth + 0.4f), 0f, 0f);
            return muzzle;
        }
    }
}
