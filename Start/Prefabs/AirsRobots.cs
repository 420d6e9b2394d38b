/*
 * Builds the three AIRS robot prefabs in code, each from the shared Enemy helpers in the same
 * order. The order is: clips, body and hit boxes, position, combat machine, detectors, the common
 * states, its own attack states, and last the root NpcFSM on the body. Common adds the moves, hit
 * states, spawning and the long get-up that every robot shares, so each robot's clip set carries a
 * "LongGetUp" clip. ArmPrefab, Jump, WindUp, Arc and Box are small builders the robots reuse.
 * ArmPrefab also registers the grabber's arm and its explosion as resources.
 */
using System.Linq;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Melee.States;
using Game.Combat.Common.Scripts;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using Game.NonPlayableCharacters.AIRS_Grabber.Scripts;
using Game.NonPlayableCharacters.AIRS_Grabber.Scripts.States;
using Game.NonPlayableCharacters.AIRS_Hacksaw.Scripts;
using Game.NonPlayableCharacters.AIRS_Wrestler.Scripts;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using UnityEngine;
using static Start.Scenes.Logo;
using Arm = Game.NonPlayableCharacters.AIRS_Grabber.Arm.Scripts.Arm;
using HacksawCharge = Game.NonPlayableCharacters.AIRS_Hacksaw.Scripts.ChargeAttack;

namespace Start.Prefabs
{
    /// <summary>
    /// The AIRS robots, on the shared enemy body and states: the grabber (punches close, throws
    /// its arm that grabs and electrocutes the target, and builds a new one), the hacksaw (saw
    /// cuts, a charge across the floor, jumps to and away from the target) and the wrestler
    /// (punches, and a jump that lands on the target and bounces off).
    /// </summary>
    public static class AirsRobots
    {
        public static GameObject Grabber(Vector3 position)
        {
            // Clips is a static local function that runs again for the without-arm field. Each
            // field therefore gets the collection from its own call, built from the same clips,
            // while withArm also serves as the machine's collection.
            var withArm = Clips();
            var body = Enemy.Body("AIRS_Grabber", 14, withArm, new Vector2(1.4f, 2.8f), ("Punch", new Vector2(1.5f, 1.3f), new Vector2(2.4f, 1.2f)));
            body.transform.position = position;
            // Whether a wall stands right behind it, to run from it.
            Box(body.transform.Find("NpcSprite/HitBoxes").gameObject, "WallBehindChecker", new Vector2(-1.5f, 0.5f), new Vector2(1f, 1f)).AddComponent<HitBoxComponent>();
            var machine = Enemy.Machine<AIRS_Grabber_CombatFsm>(body, withArm, NpcCombatFSM.EnemyType.AIRS_Grabber);
            machine.withArmAnimationsCollection = withArm;
            machine.withoutArmAnimationsCollection = Clips();
            // Every Grabber call builds a fresh arm and explosion and registers both as resources.
            machine.armPrefab = ArmPrefab();
            // The three detectors differ only in size and name: 10 by 4 under the default name, 5
            // by 2 for short distance, and 34 by 8 for the long target check.
            Enemy.Detector(machine, new Vector2(10f, 4f));
            Enemy.Detector(machine, new Vector2(5f, 2f), "ShortDistanceDetector");
            Enemy.Detector(machine, new Vector2(34f, 8f), "LongTargetDetector");
            Common(machine);
            Enemy.Attacking(machine, "MeleeAttack", ("Punch", 3, false));
            // The state plays the six-frame CreateArm clip, and what follows is decided under the
            // topic CreatedArm.
            var create = Enemy.State<PlayAnimationAndActLater>(machine, "CreateArm");
            create.animationName = "CreateArm";
            create.decisionTopic = "CreatedArm";
            var throwArm = Enemy.State<ThrowArm>(machine, "ThrowArm");
            throwArm.prepareSound = new AK.Wwise.Event("SFX_AIRS_Grabber_ThrowArm_Prepare");
            // The arm leaves from 1.2 ahead of the throw state on x, at its own height.
            Child(throwArm.gameObject, "ArmSpawnPoint").transform.localPosition = new Vector3(1.2f, 0f);
            // This is the larger of the two chase distances on x: 8 here, against 6 for Escape
            // below.
            Enemy.State<Chase>(machine, "ChaseForDistanceAttack").personalDistance = new Vector2(8f, 0f);
            // Cornered against a wall, it runs to the target's other side.
            var escape = Enemy.State<Chase>(machine, "Escape");
            escape.sideToReach = Chase.SideToReach.OPPOSITE;
            escape.personalDistance = new Vector2(6f, 0f);
            escape.clampPositionToVisibleScreen = true;
            Enemy.Root<NpcFSM>(body);
            return body;

            // ThrowHand_Perform sends the "Throw_Arm" event, set on, at frame index 1 of its four.
            // ElectroShock_Perform loops while the other clips play once.
            static AnimationsCollection Clips() => Enemy.Clips(WindUp("Punch", "Punch"), Prefabs.Clips.Once("CreateArm", 6),
                Prefabs.Clips.Once("ThrowHand_Prepare", 4), Prefabs.Clips.Once("ThrowHand_Perform", 4, (1, "Throw_Arm", true)),
                Prefabs.Clips.Loop("ElectroShock_Perform", 2), Prefabs.Clips.Once("LongGetUp", 6));
        }

        /// <summary>
        /// The hacksaw has two hit boxes, Saw for the blow and ChargeAttack for the charge. It also
        /// has a short 5 by 2 detector and a 16 by 4 long one.
        /// </summary>
        public static GameObject Hacksaw(Vector3 position)
        {
            var clips = Enemy.Clips(WindUp("Saw", "Saw"), Clips.Once("Charge_Prepare", 4), Clips.Loop("Charge_Perform", 2),
                Clips.Once("Charge_End", 3), Clips.Loop("Jump_Perform", 2), Clips.Once("Jump_Land", 2), Clips.Once("LongGetUp", 6));
            var body = Enemy.Body("AIRS_Hacksaw", 12, clips, new Vector2(1.4f, 2.6f),
                ("Saw", new Vector2(1.4f, 1.2f), new Vector2(2.2f, 1.2f)), ("ChargeAttack", new Vector2(1f, 1.2f), new Vector2(2.4f, 1.4f)));
            body.transform.position = position;
            var machine = Enemy.Machine<AIRS_Hacksaw_CombatFsm>(body, clips, NpcCombatFSM.EnemyType.AIRS_Hacksaw);
            Enemy.Detector(machine, new Vector2(5f, 2f));
            Enemy.Detector(machine, new Vector2(16f, 4f), "LongTargetDetector");
            Common(machine);
            Enemy.Attacking(machine, "MeleeAttack", ("Saw", 3, false));
            var charge = Enemy.State<HacksawCharge>(machine, "ChargeAttack");
            charge.prepareChargeSound = new AK.Wwise.Event("SFX_AIRS_Hacksaw_Charge_Prepare");
            charge.chargeStartSound = new AK.Wwise.Event("SFX_AIRS_Hacksaw_Charge_Start");
            charge.hitSound = new AK.Wwise.Event("SFX_AIRS_Hacksaw_Charge_Hit");
            charge.stopSound = new AK.Wwise.Event("SFX_AIRS_Hacksaw_Charge_Stop");
            // The charge's wall checker is a plain trigger box 1.2 ahead and 0.6 wide. Unlike the
            // grabber's wall checker, it gets no HitBoxComponent.
            Box(charge.gameObject, "WallHitChecker", new Vector2(1.2f, 0.5f), new Vector2(0.6f, 1f));
            // The three jump states get identical setups from Jump and differ only in their names.
            foreach (var jump in new[] { "VerticalJump", "JumpBack", "JumpToChase" }) Jump(machine, jump);
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        /// <summary>
        /// The wrestler's Air_Attack box is centred at x 0 and 2.4 wide, so it reaches 1.2 to
        /// either side of the body. Punch reaches only ahead, from 0.3 to 2.7 on x.
        /// </summary>
        public static GameObject Wrestler(Vector3 position)
        {
            var clips = Enemy.Clips(WindUp("Punch", "Punch"), Clips.Once("Jump_Prepare", 4), Clips.Loop("Jump_Perform", 2),
                Clips.Loop("Jump_Attack", 2), Clips.Once("LongGetUp", 6));
            var body = Enemy.Body("AIRS_Wrestler", 16, clips, new Vector2(1.6f, 2.8f),
                ("Punch", new Vector2(1.5f, 1.3f), new Vector2(2.4f, 1.2f)), ("Air_Attack", new Vector2(0f, 1.2f), new Vector2(2.4f, 2.4f)));
            body.transform.position = position;
            var machine = Enemy.Machine<AIRS_Wrestler_CombatFsm>(body, clips, NpcCombatFSM.EnemyType.AIRS_Wrestler);
            Enemy.Detector(machine, new Vector2(6f, 3f));
            Enemy.Detector(machine, new Vector2(20f, 6f), "JumpAttackTargetDetector");
            Common(machine);
            Enemy.Attacking(machine, "PunchAttack", ("Punch", 3, false));
            var jump = Enemy.State<JumpAttack>(machine, "JumpAttack");
            jump.attackCurve = Arc();
            jump.prepareSound = new AK.Wwise.Event("SFX_AIRS_Wrestler_Jump_Prepare");
            jump.jumpSound = new AK.Wwise.Event("SFX_AIRS_Wrestler_Jump");
            jump.hitSound = new AK.Wwise.Event("SFX_Punch");
            jump.hitDeadSound = new AK.Wwise.Event("SFX_Death_Robot");
            jump.hitGroundSound = new AK.Wwise.Event("SFX_AIRS_Wrestler_Land");
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        /// <summary>The grabber's arm: it flies ahead, grabs what it meets and electrocutes it, or blows up against a wall.</summary>
        static GameObject ArmPrefab()
        {
            // The root carries the Arm component and the wall hit box. Its Sprite child carries
            // the animator and the grabbing hit box.
            var arm = new GameObject("AIRS_GrabberArm");
            var sprite = Child(arm, "Sprite");
            var animator = sprite.AddComponent<SpriteAnimator>();
            animator.spriteRenderer = RastFighting.Renderer(sprite);
            animator.collection = Prefabs.Clips.Collection(Prefabs.Clips.Loop("Fly", 2), Prefabs.Clips.Once("About_To_Electroshock", 4), Prefabs.Clips.Once("Stopped", 1));
            Box(sprite, "HitBox", new Vector2(0.5f, 1.4f), new Vector2(1.6f, 1f)).AddComponent<HitBoxComponent>();
            Box(arm, "WallHitBox", new Vector2(0f, 0.5f), new Vector2(2f, 1f)).AddComponent<HitBoxComponent>();
            RastFighting.Renderer(Child(arm, "Shadow"));
            var component = arm.AddComponent<Arm>();
            component.spawnSound = new AK.Wwise.Event("SFX_AIRS_Grabber_Arm_Throw");
            component.hitSound = new AK.Wwise.Event("SFX_AIRS_Grabber_Arm_Grab");
            component.electrocuteSound = new AK.Wwise.Event("SFX_AIRS_Grabber_Arm_Electroshock");
            component.explosionSound = new AK.Wwise.Event("SFX_AIRS_Grabber_Arm_Explosion");
            // The explosion is its own object, not a child of the arm. It plays "Explode" as soon
            // as it starts and carries DisableAfterAnimationFinish for when that clip ends.
            var explosion = new GameObject("AIRS_GrabberArmExplosion");
            RastFighting.Renderer(explosion);
            var blast = explosion.AddComponent<SpriteAnimator>();
            blast.collection = Prefabs.Clips.Collection(Prefabs.Clips.Once("Explode", 4));
            blast.playAnimationOnStart = "Explode";
            explosion.AddComponent<Game.Common.Helpers.DisableAfterAnimationFinish>();
            // Both objects are added to the resources under Combat/ paths and are also kept as
            // fields: the explosion on the Arm, and the arm on the grabber's machine through the
            // return value.
            EngineLoop.AddResource("Combat/AIRS_GrabberArmExplosion", explosion);
            component.explosionPrefab = explosion;
            EngineLoop.AddResource("Combat/AIRS_GrabberArm", arm);
            return arm;
        }

        /// <summary>A jump to the place the brain gives, over the arc, landing where it aimed.</summary>
        static void Jump(NpcCombatFSM machine, string name)
        {
            // Every jump gets the same Arc and sounds, plus two children: an empty TargetPointer
            // and a JumpToPoint component.
            var jump = Enemy.State<VerticalJump>(machine, name);
            jump.animationCurve = Arc();
            jump.jumpSound = new AK.Wwise.Event("SFX_AIRS_Hacksaw_Jump");
            jump.landSound = new AK.Wwise.Event("SFX_JumpLand");
            Child(jump.gameObject, "TargetPointer");
            Child(jump.gameObject, "JumpToPoint").AddComponent<JumpToPoint>();
        }

        /// <summary>
        /// A blow drawn back before it lands (its hit box on from the sixth frame), so that a
        /// robot striking again and again leaves its target time to strike back or get away.
        /// </summary>
        static SpriteAnimator.Animation WindUp(string clip, string hitBox)
        {
            // Frame indices count from 0, so of the nine frames the box turns on at index 5 and
            // off at index 8, the last one. It is live for indices 5 to 7. With hitBox "Punch",
            // both events go to "ColliderToggle/Punch".
            return Prefabs.Clips.Once(clip, 9, (5, "ColliderToggle/" + hitBox, true), (8, "ColliderToggle/" + hitBox, false));
        }

        /// <summary>Height over the way left to go: up from the start, down to the landing.</summary>
        static AnimationCurve Arc()
        {
            // Time 0 to 1 maps to height 0, then 4 at the midpoint, then 0 again. Every jump built
            // with this curve peaks at 4, whatever its length.
            return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 4f), new Keyframe(1f, 0f));
        }

        /// <summary>
        /// Makes a named child holding a trigger BoxCollider2D whose offset is the given centre. It
        /// returns the child so that callers can add a HitBoxComponent to it.
        /// </summary>
        static GameObject Box(GameObject parent, string name, Vector2 center, Vector2 size)
        {
            var go = Child(parent, name);
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.offset = center;
            box.size = size;
            return go;
        }

        static void Common(NpcCombatFSM machine)
        {
            Enemy.Moves(machine);
            Enemy.HitStates(machine);
            Enemy.Spawning(machine);
            // This state plays the "LongGetUp" clip, which is why each robot's clips include a
            // six-frame LongGetUp.
            Enemy.State<GetUp>(machine, "LongGetUp").animationToPlay = "LongGetUp";
        }
    }
}
