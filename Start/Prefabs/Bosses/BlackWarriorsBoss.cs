/*
 * Builds the Black Warriors boss prefab from one clip collection holding every move, hurt and
 * death clip, and a body from IronPinUpsBoss.Body. A BWBossCombatFsm is nested as the Combat state
 * under the body's BW_BossFSM/States. Its states are added as named children of Combat's States,
 * each with its sounds, spawn points, hit boxes and object pools, and IronPinUpsBoss.HitStates
 * closes the build. RainBulletPrefab and FirePrefab build the pooled projectiles, and Sound
 * prefixes every event name with the boss's prefix.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using EZObjectPools;
using Game.Combat.Common.Melee.States;
using Game.Combat.Common.Scripts.States;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using Game.NonPlayableCharacters.BW_Boss;
using Game.NonPlayableCharacters.BW_Boss.BossStates;
using Game.NonPlayableCharacters.BW_Boss.FireBullet;
using Game.NonPlayableCharacters.BW_Boss.Scripts;
using Game.NonPlayableCharacters.BW_Boss.Scripts.Components;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters;
using UnityEngine;
using static Start.Scenes.Logo;
using RainBullet = Game.Characters.RussianBoss.Combat.States.BulletRainStates.Bullet;

namespace Start.Prefabs.Bosses
{
    /// <summary>
    /// The Black Warriors boss: the boss body (punch and charge hit boxes) under an NpcFSM whose
    /// "Combat" is the BWBossCombatFsm with the states of States.cs: seeking and the moves, the
    /// punch and hook, the charge with its wall checker, the jump at the target with its pointer
    /// and jumper, the jump in the air, the air shot with its pool of falling bullets, the
    /// horizontal shot with its bullets, the fire breath with its pool of fires and their three
    /// hit zones, and the hit states.
    /// </summary>
    public static class BlackWarriorsBoss
    {
        public static GameObject Build(Vector3 position)
        {
            // The boss lists its own idle, move, hurt, ground and death clips. Shot_Attack_Perform
            // sends "SHOT" at frame index 1, and the twelve-frame FireShot_Perform sends
            // "TriggerFire" at index 1.
            var clips = Clips.Collection(
                Clips.Loop("Idle"), Clips.Loop("Walk"), Clips.Loop("WalkBackwards"), Clips.Loop("Run"),
                Clips.Attack("Attack_Punch", "Punch"), Clips.Attack("Attack_Hook", "Punch", 5),
                Clips.Once("Charge_Prepare", 4), Clips.Loop("Charge_Perform"), Clips.Once("Charge_End", 4),
                Clips.Once("JumpAttack_Prepare"), Clips.Loop("JumpAttack_Move"), Clips.Once("JumpAttack_Perform"),
                Clips.Loop("JumpInTheAirTop"), Clips.Loop("JumpInTheAirDown"),
                Clips.Once("AirShot_Prepare"), Clips.Once("AirShot_Trigger"), Clips.Once("GetUp", 3),
                Clips.Once("Shot_Attack_Prepare"), Clips.Once("Shot_Attack_Perform", 4, (1, "SHOT", true)), Clips.Once("Shot_Attack_Recover"),
                Clips.Once("FireShot_Prepare"), Clips.Once("FireShot_Perform", 12, (1, "TriggerFire", true)), Clips.Once("FireShot_Recover"),
                Clips.Once("Hurt", 3), Clips.Once("Hurt_Air", 3), Clips.Loop("HurtAirMoving", 2), Clips.Loop("HurtAirFalling", 2),
                Clips.Once("InTheGround", 4), Clips.Once("Death"), Clips.Once("DeathGore"), Clips.Loop("Falling", 2), Clips.Once("Land", 2));
            var body = IronPinUpsBoss.Body("BW_Boss", 30, clips, ("Punch", new Vector2(1.6f, 1.2f), new Vector2(2.6f, 1f)), ("ChargeAttack", new Vector2(1f, 1.2f), new Vector2(2f, 2f)));
            body.transform.position = position;

            // The body must hold BW_BossFSM/States. Otherwise Find returns null and .gameObject
            // throws.
            var combat = Child(body.transform.Find("BW_BossFSM/States").gameObject, NpcFSM.States.Combat);
            var machine = Gameplay.Nested<BWBossCombatFsm>(combat);
            machine.animationsCollection = clips;
            // The machine starts in SEEKING_TARGET, the first state child built below.
            machine.initialStateName = States.SEEKING_TARGET;
            machine.onHitSound = Enemy.Sound("SFX_Punch");
            machine.onDeadSound = Enemy.Sound("SFX_Death_Human_Male");
            machine.onGrabbedHitSound = Enemy.Sound("SFX_Grab_Hit");
            Child(combat, "TargetDetector").AddComponent<TargetDetector>();

            var states = Child(combat, "States");
            Child(states, States.SEEKING_TARGET).AddComponent<SeekingTarget>();
            Child(states, States.WAIT).AddComponent<Wait>();
            // Approach uses a personalDistance of 6 on x, while Chase uses 2.
            Child(states, States.APPROACH).AddComponent<Chase>().personalDistance = new Vector2(6f, 0f);
            Child(states, States.CHASE).AddComponent<Chase>().personalDistance = new Vector2(2f, 0f);
            Child(states, States.ROAM).AddComponent<Roam>();
            Child(states, States.MOVE_AROUND).AddComponent<MoveAround>();
            Child(states, States.MOVE_BACK).AddComponent<MoveBack>();
            Enemy.Attacking(machine, States.ATTACK_PUNCH, (States.ATTACK_PUNCH, 3, false));
            Enemy.Attacking(machine, States.ATTACK_HOOK, (States.ATTACK_HOOK, 4, true));

            var charge = Child(states, States.ATTACK_CHARGE).AddComponent<ChargeAttack>();
            // Sound("Charge_Prepare") gives the event SFX_BlackWarriors_Boss_Charge_Prepare.
            charge.prepareChargeSound = Sound("Charge_Prepare");
            charge.chargeStartSound = Sound("Charge_Start");
            charge.hitSound = Sound("Charge_Hit");
            charge.stopSound = Sound("Charge_Stop");
            // The checker is placed at 1.5, 1 through its transform rather than the collider
            // offset. It is 0.5 by 1 and starts disabled.
            var wall = Child(charge.gameObject, "WallHitChecker").AddComponent<BoxCollider2D>();
            wall.transform.localPosition = new Vector3(1.5f, 1f);
            wall.size = new Vector2(0.5f, 1f);
            wall.enabled = false;

            var jump = Child(states, States.JUMP_TO_CHASE).AddComponent<JumpAttack>();
            jump.landSound = Sound("Jump_Land");
            Child(jump.gameObject, "TargetPointer");
            var jumper = Child(jump.gameObject, "JumpToPoint").AddComponent<JumpToPoint>();
            // This is the same arc as the robots' jumps, 4 high at the midpoint, and the jumper
            // moves at speed 12.
            jumper.jumpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 4f), new Keyframe(1f, 0f));
            jumper.speed = 12f;

            var inTheAir = Child(states, States.JUMP_IN_THE_AIR).AddComponent<JumpInTheAirAttack>();
            inTheAir.jumpSound = Sound("JumpInTheAir");
            inTheAir.goingDownSound = Sound("JumpInTheAir_Down");

            var airShot = Child(states, States.AIR_SHOT).AddComponent<AirShot>();
            airShot.prepareSound = Sound("AirShot_Prepare");
            airShot.shotSound = Sound("AirShot");
            // The air shot pools two falling bullets, the horizontal shot three CombatPools
            // bullets, and the fire breath two fires.
            CombatPools.Pool(airShot.gameObject, "Bullets", RainBulletPrefab(), 2);

            var horizontal = Child(states, States.HORIZONTAL_SHOT).AddComponent<HorizontalShot>();
            horizontal.prepareSound = Sound("Shot_Prepare");
            horizontal.shotSound = Sound("Shot");
            Child(horizontal.gameObject, "BulletSpawnPosition").transform.localPosition = new Vector3(1.5f, 1.2f);
            CombatPools.Pool(horizontal.gameObject, "BulletPool", CombatPools.Bullet(), 3);

            var fire = Child(states, States.FIRE_SHOT).AddComponent<FireBulletSpawner>();
            fire.prepareSound = Sound("Fire_Prepare");
            fire.triggerSound = Sound("Fire");
            fire.hitSound = Sound("Fire_Hit");
            Child(fire.gameObject, "FireSpawnPoint").transform.localPosition = new Vector3(1.5f, 1f);
            CombatPools.Pool(fire.gameObject, "BW_Boss_FirePool", FirePrefab(), 2);
            // The three zones at x 1.2, 2.6 and 4 are each 1.5 wide. They cover 0.45 to 1.95, 1.85
            // to 3.35 and 3.25 to 4.75, so neighbours overlap by 0.1 and together they reach 4.75
            // ahead.
            foreach (var (zone, x) in new[] { ("First_HitBox", 1.2f), ("Second_HitBox", 2.6f), ("Third_HitBox", 4f) })
            {
                var box = Child(fire.gameObject, zone).AddComponent<BoxCollider2D>();
                box.transform.localPosition = new Vector3(x, 1f);
                box.size = new Vector2(1.5f, 1.5f);
                box.isTrigger = true;
                box.gameObject.layer = LayerSettings.Layer("HitBox");
            }

            // The hit states come last, under the same States object as the combat moves.
            IronPinUpsBoss.HitStates(states, machine);
            return body;
        }

        /// <summary>A sound event of the boss's, as the prefab names one.</summary>
        static AK.Wwise.Event Sound(string name) => new AK.Wwise.Event("SFX_BlackWarriors_Boss_" + name);

        /// <summary>A bullet of the air shot: it falls on its target's shadow and explodes.</summary>
        static GameObject RainBulletPrefab()
        {
            var bullet = new GameObject("BW_Boss_AirBullet");
            // The bullet sprite's ZIndexSingle is added disabled.
            RastFighting.Renderer(Child(bullet, "Bullet")).gameObject.AddComponent<ZIndexSingle>().enabled = false;
            RastFighting.Renderer(Child(bullet, "Shadow"));
            // The explosion child holds a six-frame animator and a 3 by 2 trigger hit box. It
            // starts inactive, so neither shows until it is switched on.
            var explosion = Child(bullet, "Explosion");
            RastFighting.Renderer(explosion);
            explosion.AddComponent<SpriteAnimator>().collection = Clips.Collection(Clips.Once("Explosion", 6));
            var hitBox = Child(explosion, "HitBox").AddComponent<BoxCollider2D>();
            hitBox.isTrigger = true;
            hitBox.size = new Vector2(3f, 2f);
            explosion.SetActive(false);
            Child(bullet, "Line").AddComponent<LineRenderer>();
            // GoingDown and Exploding are the bullet's own states, each given its own sounds.
            var states = Child(bullet, "States");
            var goingDown = Child(states, "GoingDown").AddComponent<Game.Characters.RussianBoss.Combat.States.BulletRainStates.GoingDown>();
            goingDown.spawnTargetSound = Sound("AirShot_Target");
            goingDown.whooshSound = Sound("AirShot_Whoosh");
            Child(states, "Exploding").AddComponent<Game.Characters.RussianBoss.Combat.States.BulletRainStates.Exploding>().explosionSound = Sound("AirShot_Explosion");
            // RainBullet is added after all the children exist.
            bullet.AddComponent<RainBullet>();
            return bullet;
        }

        /// <summary>A fire of the breath: its clip turns its three hit zones on one after another, then it hides.</summary>
        static GameObject FirePrefab()
        {
            var fire = new GameObject("BW_Boss_Fire");
            var sprite = Child(fire, "Sprite");
            RastFighting.Renderer(sprite);
            var animator = sprite.AddComponent<SpriteAnimator>();
            // Of the eight frames, indices 1, 3 and 5 send the three enable triggers in turn, and
            // index 7 sends the disable trigger.
            animator.collection = Clips.Collection(Clips.Once("Fire", 8, (1, BWBossFireBullet.TriggerEnableCollider_1, true),
                (3, BWBossFireBullet.TriggerEnableCollider_2, true), (5, BWBossFireBullet.TriggerEnableCollider_3, true), (7, BWBossFireBullet.TriggerDisableCollider, true)));
            animator.playAnimationOnStart = "Fire";
            fire.AddComponent<BWBossFireBullet>();
            return fire;
        }
    }
}
