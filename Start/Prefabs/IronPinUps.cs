/*
 * Builds four enemies in code on shared Enemy helpers. Each builder makes its clips, a named body
 * with a number, a hurt box size and its hit boxes, places it, and adds its typed combat machine.
 * It then adds the shared moves, hit and spawn states through Common, then its own states and
 * attacks, and adds NpcFSM on the body last. Knives sets up the ninjaka's projectile pool under
 * Pools, once per scene.
 */
using Game.Combat.Common.States.Attack;
using Game.Combat.Player.AnimationTriggers;
using Game.NonPlayableCharacters.IP_BatGirl;
using Game.NonPlayableCharacters.IP_Boxer.Scripts;
using Game.NonPlayableCharacters.IP_Boxer.States;
using Game.NonPlayableCharacters.IP_Karateka;
using Game.NonPlayableCharacters.IP_Karateka.Scripts;
using Game.NonPlayableCharacters.IP_Ninjaka;
using Game.NonPlayableCharacters.IP_Ninjaka.Projectile;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using UnityEngine;
using UnityEngine.Events;
using static Start.Scenes.Logo;
using JumpShotStates = Game.NonPlayableCharacters.IP_Ninjaka.JumpShotAttackStates;

namespace Start.Prefabs
{
    /// <summary>
    /// The Iron Pin-Ups, on the shared enemy body and states: the bat girl (a bat swing, and a
    /// jump attack at a target in the air), the boxer (punches, an uppercut, a rushing punch, and
    /// her cover that takes a hit and answers with an uppercut), the karateka (attacks after
    /// chasing, a step back attack, and a guard that counters a weak hit) and the ninjaka (a
    /// jump from which she throws three knives along the ground).
    /// </summary>
    public static class IronPinUps
    {
        public static GameObject BatGirl(Vector3 position)
        {
            // Each Attack clip names a hit box that the body declares below, so BatSwing pairs
            // with Bat and JumpAttack pairs with JumpHit.
            var clips = Enemy.Clips(Clips.Attack("BatSwing", "Bat", 5), Clips.Attack("JumpAttack", "JumpHit", 8));
            var body = Enemy.Body("IP_BatGirl", 10, clips, new Vector2(1f, 2.4f),
                ("Bat", new Vector2(1.8f, 1.3f), new Vector2(2.4f, 1.2f)), ("JumpHit", new Vector2(1.2f, 2.5f), new Vector2(2f, 2f)));
            body.transform.position = position;
            var machine = Enemy.Machine<IP_BatGirlCombatFsm>(body, clips, NpcCombatFSM.EnemyType.IP_BatGirl);
            // Where a target in the air is near enough to jump at.
            var jump = Child(machine.gameObject, "JumpDetector").AddComponent<BoxCollider2D>();
            jump.isTrigger = true;
            // With offset (2, 2) and size 4 by 4, the box spans 0 to 4 units along each axis from
            // the machine's origin, so it lies wholly ahead of and above her.
            jump.offset = new Vector2(2f, 2f);
            jump.size = new Vector2(4f, 4f);
            Common(machine);
            Enemy.Attacking(machine, "StaticAttack", ("BatSwing", 3, false));
            var leap = Enemy.Attacking(machine, "JumpAttack", ("JumpAttack", 3, true));
            // JumpAttack is the only attack in this state, so attacks[0] is its Attack. On frame 1
            // it sets a physics force of (6, 14).
            leap.attacks[0].GetComponent<Attack>().animationTriggers = new[]
            {
                new AnimationTrigger { frame = 1, type = TriggerType.SetPhysicForce, vector3Value = new Vector3(6f, 14f) },
            };
            // NpcFSM is added on the body after the combat machine and all its states exist.
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        public static GameObject Boxer(Vector3 position)
        {
            var clips = Enemy.Clips(Clips.Attack("Punch", "Punch"), Clips.Attack("UpperCut", "Punch", 5), Clips.Attack("MovementPunch", "Punch", 8),
                Clips.Attack("MovementPunchSuccess", "Punch", 5), Clips.Loop("Cover", 2), Clips.Once("CoverHit", 3));
            var body = Enemy.Body("IP_Boxer", 12, clips, new Vector2(1f, 2.4f), ("Punch", new Vector2(1.4f, 1.3f), new Vector2(2.2f, 1f)));
            body.transform.position = position;
            var machine = Enemy.Machine<IP_BoxerCombatFsm>(body, clips, NpcCombatFSM.EnemyType.IP_Boxer);
            // Resources.Load returns null when Combat/GhostTrail is missing from Resources.
            machine.ghostTrailPrefab = Resources.Load<GameObject>("Combat/GhostTrail");
            Common(machine);
            Enemy.Attacking(machine, "PunchAttack", ("Punch", 2, false));
            Enemy.Attacking(machine, "UpperCut", ("UpperCut", 3, true));
            Enemy.State<Cover>(machine, "Cover");
            // The rushing punch; when it lands she follows it with another.
            machine.movementAttack = Enemy.Rush(Enemy.Attacking(machine, "MovementPunch", ("MovementPunch", 3, false)), 12f, 1, 6)
                .attacks[0].GetComponent<Attack>();
            // This is the follow-up attack used when the rushing punch lands.
            Enemy.Attacking(machine, "MovementPunchSuccess", ("MovementPunchSuccess", 3, true));
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        public static GameObject Karateka(Vector3 position)
        {
            var clips = Enemy.Clips(Clips.Attack("StaticAttack", "Kick", 5), Clips.Attack("StepBackAttack", "Kick", 7), Clips.Attack("CounterAttack", "Kick", 5));
            var body = Enemy.Body("IP_Karateka", 10, clips, new Vector2(1f, 2.4f), ("Kick", new Vector2(1.6f, 1.2f), new Vector2(2.6f, 1f)));
            body.transform.position = position;
            var machine = Enemy.Machine<IPKaratekaCombatFsm>(body, clips, NpcCombatFSM.EnemyType.IP_Karateka);
            // Near enough to wait for a hit to counter.
            Enemy.Detector(machine, new Vector2(10f, 4f));
            Common(machine);
            // Each chase stops at its own distance along x (2 or 4 units) within ±0.2 vertically.
            // When its path is done, it raises its named decision topic.
            Chasing(machine, "ChaseForStaticAttack", "Chase_For_StaticAttack_Completed", 2f);
            Chasing(machine, "ChaseForStepBackAttack", "Chase_For_StepBack_Attack_Completed", 4f);
            Chasing(machine, "ChaseForCounterAttack", "Chase_For_Counter_Attack_Completed", 2f);
            Chasing(machine, "ApproachCounter", "DecisionTopic_PathCompleted", 4f);
            Enemy.State<WaitAndCounter>(machine, "WaitAndCounter");
            Enemy.Attacking(machine, "StaticAttack", ("StaticAttack", 2, false));
            // The step back attack rushes in from a step away.
            Enemy.Rush(Enemy.Attacking(machine, "StepBackAttack", ("StepBackAttack", 3, true)), 10f, 1, 5);
            Enemy.Attacking(machine, "CounterAttack", ("CounterAttack", 3, true));
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        public static GameObject Ninjaka(Vector3 position)
        {
            // VerticalJump raises VerticalJumpStarted on frame 1, and JumpShot raises
            // JumpShotTrigger on frame 2.
            var clips = Enemy.Clips(Clips.Once("VerticalJump", 4, (1, AnimationTriggers.VerticalJumpStarted, true)),
                Clips.Once("JumpShot", 4, (2, AnimationTriggers.JumpShotTrigger, true)));
            // No hit boxes are passed, so her damage comes only from the knives.
            var body = Enemy.Body("IP_Ninjaka", 8, clips, new Vector2(1f, 2.4f));
            body.transform.position = position;
            // The body must hold a child named NpcSprite. The knife source point sits 0.8 units
            // ahead and 1.5 units up from it.
            Child(body.transform.Find("NpcSprite").gameObject, "ProjectileSourcePoint").transform.localPosition = new Vector3(0.8f, 1.5f);
            var machine = Enemy.Machine<NinjakaCombatFsm>(body, clips, NpcCombatFSM.EnemyType.IP_Ninjaka);
            var shot = Child(machine.gameObject, "ShotDetector").AddComponent<BoxCollider2D>();
            shot.isTrigger = true;
            // The shot area keeps a zero offset, so its 18 by 2 box reaches 9 units to each side
            // of her.
            shot.size = new Vector2(18f, 2f);
            Common(machine);
            // She chases to where her first knife lands.
            machine.transform.Find("States/Chase").GetComponent<Chase>().personalDistance = new Vector2(5f, 0f);
            // The jump shot is its own nested machine under States, with Jump, Attack and Fall as
            // its states.
            var jumpShot = Gameplay.Nested<JumpShot>(Child(machine.transform.Find("States").gameObject, "JumpShotAttack"));
            Child(jumpShot.gameObject, "States");
            Enemy.State<JumpShotStates.Jump>(jumpShot, "Jump");
            Enemy.State<JumpShotStates.Attack>(jumpShot, "Attack");
            Enemy.State<JumpShotStates.Fall>(jumpShot, "Fall");
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        /// <summary>The knives' pool (Pools/NinjakaProjectiles) the ninjaka throws from, where the scene has none.</summary>
        public static void Knives()
        {
            var pools = GameObject.Find("Pools");
            // Makes calling Knives repeatedly harmless: a second call finds the pool and returns.
            // A scene without a Pools object makes this line throw.
            if (pools.transform.Find("NinjakaProjectiles")) return;
            var knives = Child(pools, "NinjakaProjectiles");
            // The template knife is made outside the pool, with a kinematic body and a trigger
            // area of 0.8 by 0.3 units.
            var knife = new GameObject("NinjakaProjectile");
            RastFighting.Renderer(Child(knife, "Sprite"));
            var area = knife.AddComponent<BoxCollider2D>();
            area.isTrigger = true;
            area.size = new Vector2(0.8f, 0.3f);
            knife.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            knife.AddComponent<NinjakaProjectile>();
            // The same template is registered as the Combat/NinjakaProjectile resource and used
            // for a pool of six knives under NinjakaProjectiles.
            EngineLoop.AddResource("Combat/NinjakaProjectile", knife);
            CombatPools.Pool(knives, "Knives", knife, 6);
            knives.AddComponent<NinjakaProjectilePool>();
        }

        /// <summary>
        /// The shared moves, hit states and spawning every Iron Pin-Up gets, always in this order.
        /// </summary>
        static void Common(NpcCombatFSM machine)
        {
            Enemy.Moves(machine);
            Enemy.HitStates(machine);
            Enemy.Spawning(machine);
        }

        /// <summary>
        /// Adds a Chase state that stops at the given distance along x, within ±0.2 vertically, and
        /// raises the given topic when its path is done.
        /// </summary>
        static void Chasing(NpcCombatFSM machine, string name, string topic, float distance)
        {
            var chase = Enemy.State<Chase>(machine, name);
            chase.decisionTopicOnPathCompleted = topic;
            chase.personalDistance = new Vector2(distance, 0f);
            chase.offsetVerticalRange = new Vector2(-0.2f, 0.2f);
        }
    }
}
