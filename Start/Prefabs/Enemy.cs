using System.Linq;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Audio;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Melee.States;
using Game.Combat.Common.Scripts.States;
using Game.Combat.Common.States;
using Game.Combat.Common.States.Attack;
using Game.Combat.Player.AnimationTriggers;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.NonPlayableCharacters.Spawning;
using Game.Scripts;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using Pathfinding;
using UnityEngine;
using UnityEngine.Rendering;
using static Start.Scenes.Logo;
using CommonHurt = Game.Combat.Common.Scripts.States.Hurt;
using EnemyHurtInTheAir = Game.Combat.Enemy.Common.States.HurtInTheAir;
using FromTop = Game.NonPlayableCharacters.Scripts.Combat.States.EntranceFromTopStates;
using FromBehind = Game.NonPlayableCharacters.Scripts.Combat.States.EntranceJumpFromBehindStates;
using Thrown = Game.Combat.Enemy.Common.Scripts.Thrown;

namespace Start.Prefabs
{
    /// <summary>
    /// What every regular enemy shares, as its prefab holds it: the body (GameCharacter, rigid
    /// body, seeker and path follower, depth sorting) with its "NpcSprite" (hurt box, hit boxes),
    /// shadow and feet; the NpcFSM root "NAMEFSM" with its "Exploring" and "Combat" machines; and
    /// the combat states the brains and the hit handler go to: seeking, the moves (wait,
    /// approach, chase, roam, move around and back), the hurt, ground, get up, dead, thrown,
    /// cliff and grabbed states, and "Spawning" with the entrances (immediate, walking from
    /// front, from top, jumping from behind, running).
    /// </summary>
    public static class Enemy
    {
        /// <summary>The clips every enemy's states play; an enemy adds its own.</summary>
        public static AnimationsCollection Clips(params SpriteAnimator.Animation[] own)
        {
            var common = new[]
            {
                Prefabs.Clips.Loop("Idle"), Prefabs.Clips.Loop("Walk"), Prefabs.Clips.Loop("WalkBackwards"), Prefabs.Clips.Loop("Run"),
                Prefabs.Clips.Once("Prepare", 3), Prefabs.Clips.Once("Hurt", 3), Prefabs.Clips.Once("Hurt_Air", 3),
                Prefabs.Clips.Loop("HurtAirMoving", 2), Prefabs.Clips.Loop("HurtAirFalling", 2), Prefabs.Clips.Once("InTheGround", 4),
                Prefabs.Clips.Once("GetUp", 3), Prefabs.Clips.Once("Death"), Prefabs.Clips.Once("DeathGore"), Prefabs.Clips.Loop("Falling", 2),
                Prefabs.Clips.Once("Land", 2), Prefabs.Clips.Loop("Grabbed", 2), Prefabs.Clips.Once("Hurt_Electrocuted", 6),
                Prefabs.Clips.Once("Hurt_Fire", 6),
            };
            return Prefabs.Clips.Collection(own.Concat(common.Where(c => own.All(o => o.name != c.name))).ToArray());
        }

        /// <summary>
        /// The body: its character, the sprite with the combat clips, hurt box and hit boxes
        /// (off until an attack turns them on), the shadow and the feet.
        /// </summary>
        public static GameObject Body(string name, int life, AnimationsCollection clips, Vector2 hurtBox,
            params (string name, Vector2 center, Vector2 size)[] hitBoxes)
        {
            LayerSettings.Define();
            var body = new GameObject(name);
            var character = body.AddComponent<GameCharacter>();
            character.characterName = name;
            character.characterTeam = "Enemy";
            character.combatTeam = Team.Enemy;
            character.maxLife = life;
            body.AddComponent<Rigidbody2D>().gravityScale = 0f;
            body.AddComponent<Seeker>();
            body.AddComponent<AILerp>().enabled = false;
            body.AddComponent<SortingGroup>();
            body.AddComponent<ZIndexSortingGroup>();

            var sprite = Child(body, "NpcSprite");
            RastFighting.Renderer(sprite);
            sprite.AddComponent<SpriteAnimator>().collection = clips;
            RastFighting.HurtBox(sprite, hurtBox);
            var boxes = Child(sprite, "HitBoxes");
            foreach (var box in hitBoxes) RastFighting.HitBox(boxes, box.name, box.center, box.size);
            RastFighting.Renderer(Child(body, "Shadow")).gameObject.AddComponent<CombatShadow>();
            var feet = Child(body, "Feet");
            feet.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.3f);
            feet.AddComponent<Feet>();
            return body;
        }

        /// <summary>
        /// The machines under the body's "NAMEFSM": "Exploring" (idle) and the combat machine T
        /// under "Combat", with its clips, type, sounds and target detector. The root machine is
        /// added with Root once the combat states are in place.
        /// </summary>
        public static T Machine<T>(GameObject body, AnimationsCollection clips, NpcCombatFSM.EnemyType type,
            AnimationsCollection exploreClips = null) where T : NpcCombatFSM
        {
            var states = Child(Child(body, body.name + "FSM"), "States");
            var exploring = Child(states, NpcFSM.States.Exploration);
            Gameplay.Nested<NpcExploreSateMachine>(exploring).animationsCollection =
                exploreClips ? exploreClips : Prefabs.Clips.Collection(Prefabs.Clips.Loop("Idle1"), Prefabs.Clips.Loop("Walk"));
            Child(Child(exploring, "States"), "NpcExploreIdle").AddComponent<NpcExploreIdle>();

            var combat = Child(states, NpcFSM.States.Combat);
            var machine = Gameplay.Nested<T>(combat);
            machine.animationsCollection = clips;
            machine.enemyType = type;
            machine.initialStateName = NpcCombatFSM.States.SeekingTarget;
            machine.onHitSound = Sound("SFX_Punch");
            machine.onDeadSound = Sound("SFX_Death_Human_Male");
            machine.onGrabbedHitSound = Sound("SFX_Grab_Hit");
            Child(combat, "TargetDetector").AddComponent<TargetDetector>();
            Child(combat, "States");
            return machine;
        }

        /// <summary>
        /// Sizes the combat machine's target detector (the area where the target counts as near);
        /// without this it makes itself a 25 by 20 one.
        /// </summary>
        public static void Detector(NpcCombatFSM machine, Vector2 size, string name = "TargetDetector")
        {
            var detector = machine.transform.Find(name)?.gameObject ?? Child(machine.gameObject, name);
            var area = detector.AddComponent<CapsuleCollider2D>();
            area.isTrigger = true;
            area.direction = CapsuleDirection2D.Horizontal;
            area.size = size;
            if (!detector.GetComponent<TargetDetector>()) detector.AddComponent<TargetDetector>();
        }

        /// <summary>The root machine on the body's "NAMEFSM", added last as the prefab's inspector order has it.</summary>
        public static T Root<T>(GameObject body) where T : NpcFSM
        {
            return body.transform.Find(body.name + "FSM").gameObject.AddComponent<T>();
        }

        /// <summary>A state of the machine: a child of its "States" with the component T.</summary>
        public static T State<T>(Component machine, string name) where T : Component
        {
            return Child(machine.transform.Find("States").gameObject, name).AddComponent<T>();
        }

        /// <summary>
        /// Seeking (anywhere and within a radius), waiting, and the moves towards, around and away
        /// from the target, keeping a distance, and back into the screen.
        /// </summary>
        public static void Moves(NpcCombatFSM machine, float approach = 6f, float chase = 2f, bool seeking = true)
        {
            if (seeking) State<SeekingTarget>(machine, NpcCombatFSM.States.SeekingTarget);
            State<SeekingTargetRadius>(machine, NpcCombatFSM.States.SeekingTargetInRadius);
            State<Wait>(machine, "Wait");
            // Handed over to a scene's script: a jump off a ship or a lift, a run to a place.
            State<Game.Combat.Player.Scripts.AutoHandled.AutoHandled>(machine, "Handled");
            State<Chase>(machine, "Approach").personalDistance = new Vector2(approach, 0f);
            // Chasing to strike, it comes to the target's plane.
            var chasing = State<Chase>(machine, "Chase");
            chasing.personalDistance = new Vector2(chase, 0f);
            chasing.offsetVerticalRange = new Vector2(-0.2f, 0.2f);
            State<Roam>(machine, "Roam");
            State<MoveAround>(machine, "MoveAround");
            State<MoveBack>(machine, "MoveBack");
            State<KeepDistance>(machine, "KeepDistance");
            State<ApproachScreenCenter>(machine, "ApproachScreenCenter");
        }

        /// <summary>"FollowingTarget": walking after the target, running when it is far.</summary>
        public static FollowingTarget Following(NpcCombatFSM machine, string name = "FollowingTarget")
        {
            var following = Gameplay.Nested<FollowingTarget>(Child(machine.transform.Find("States").gameObject, name));
            Child(following.gameObject, "States");
            State<Game.Combat.Common.Scripts.States.FollowingSubStates.Walking>(following, "Walking");
            State<Game.Combat.Common.Scripts.States.FollowingSubStates.Running>(following, "Running");
            return following;
        }

        /// <summary>"Idle": standing for a second or two facing the target, then seeking again.</summary>
        public static Idle Idle(NpcCombatFSM machine)
        {
            var idle = State<Idle>(machine, NpcCombatFSM.States.Idle);
            idle.minTime = 1f;
            idle.maxTime = 2f;
            idle.animationName = "Idle";
            idle.stateMachine = machine;
            idle.stateToGo = machine.transform.Find("States/" + NpcCombatFSM.States.SeekingTarget).GetComponent<ElreZo.StateMachine.State>();
            return idle;
        }

        /// <summary>The states the hit handler sends the enemy to: hurt, in the air, in the ground, up, dead, thrown, into a cliff, grabbed.</summary>
        public static void HitStates(NpcCombatFSM machine, bool inGround = true, bool dead = true)
        {
            State<CommonHurt>(machine, NpcCombatFSM.States.Hurt).stateMachine = machine;
            State<EnemyHurtInTheAir>(machine, NpcCombatFSM.States.HurtInTheAir);
            if (inGround) State<InGround>(machine, NpcCombatFSM.States.InGround).timeToWaitMax = 1.5f;
            State<GetUp>(machine, NpcCombatFSM.States.GetUp);
            if (dead) State<Death>(machine, NpcCombatFSM.States.Dead);
            State<Thrown>(machine, NpcCombatFSM.States.Thrown).throwSoundEvent = new AK.Wwise.Event();
            State<FallingInCliff>(machine, NpcCombatFSM.States.FallingInCliff);

            var grabbed = Child(machine.transform.Find("States").gameObject, NpcCombatFSM.States.Grabbed.Name);
            var grab = Gameplay.Nested<Grabbed>(grabbed);
            grab.onGrabbedSoundEvent = new AK.Wwise.Event();
            var held = Child(grabbed, "States");
            var idle = Child(held, NpcCombatFSM.States.Grabbed.Idle);
            var grabbedHurt = Child(held, NpcCombatFSM.States.Grabbed.Hurt).AddComponent<CommonHurt>();
            grabbedHurt.stateMachine = grab;
            grabbedHurt.targetState = idle.AddComponent<ElreZo.StateMachine.State>();
        }

        /// <summary>
        /// "Spawning", the machine EnemyDefinition.SpawnWithState enters with the entrance to run:
        /// ImmediateSpawn, WalkingFromFront, EntranceFromTop (falling, landing),
        /// EntranceJumpFromBehind and EntranceJumpFromGround (jumping, falling, landing), EntranceRunning, and Wait.
        /// </summary>
        public static void Spawning(NpcCombatFSM machine)
        {
            var spawning = Child(machine.transform.Find("States").gameObject, NpcCombatFSM.States.Spawning);
            var entrances = Gameplay.Nested<SpawningState>(spawning);
            var states = Child(spawning, "States");
            State<ImmediateSpawn>(entrances, "ImmediateSpawn");
            State<WalkingFromFront>(entrances, SpawningState.States.WalkingFromFront);
            State<EntranceRunning>(entrances, SpawningState.States.EntranceRunning);
            // Held here until the scene moves the enemy on (a transport, a cinematic).
            Child(states, SpawningState.States.Wait);

            var fromTop = Gameplay.Nested<EntranceFromTop>(Child(states, SpawningState.States.FromTop));
            Child(fromTop.gameObject, "States");
            State<FromTop.Falling>(fromTop, "Falling");
            State<FromTop.Land>(fromTop, "Landing");

            // Jumping out of the ground (a manhole) is the jump from behind, from the hole to its place.
            foreach (var jump in new[] { SpawningState.States.JumpFromBehind, SpawningState.States.JumpingFromGround })
            {
                var fromBehind = Gameplay.Nested<EntranceJumpFromBehind>(Child(states, jump));
                Child(fromBehind.gameObject, "States");
                State<FromBehind.Jumping>(fromBehind, "Jumping");
                State<FromBehind.Falling>(fromBehind, "Falling");
                State<FromBehind.Land>(fromBehind, "Landing");
            }
        }

        /// <summary>A combo of attack states played one after another, each turning its hit box on through its clip.</summary>
        public static Attacking Attacking(NpcCombatFSM machine, string name, params (string clip, int damage, bool strong)[] attacks)
        {
            var attacking = Gameplay.Nested<Attacking>(Child(machine.transform.Find("States").gameObject, name));
            attacking.automatic = true;
            attacking.timeToCancelCombo = 0.2f;
            Child(attacking.gameObject, "States");
            attacking.attacks = attacks.Select(a => (ElreZo.StateMachine.State)Attack(attacking, a.clip, a.damage, a.strong)).ToArray();
            return attacking;
        }

        /// <summary>One attack state: its clip, damage and force, with the serialised sounds.</summary>
        public static Attack Attack(Component machine, string clip, int damage, bool strong)
        {
            var attack = State<Attack>(machine, clip);
            attack.animationName = clip;
            attack.damage = damage;
            attack.isStrong = strong;
            attack.hitTheSameTeamCharacters = false;
            attack.attackForce = strong ? new Vector2(0.5f, 0.6f) : new Vector2(0.5f, 0.3f);
            attack.animationTriggers = new AnimationTrigger[0];
            attack.onStartAttackSound = Sound("SFX_Whoosh");
            attack.onHitSound = Sound("");
            attack.onHitWithDeadSound = Sound("");
            attack.onAttackHit = new UnityEngine.Events.UnityEvent<Attack>();
            return attack;
        }

        /// <summary>Has the combo's first attack rush forward at the speed between two frames of its clip.</summary>
        public static Attacking Rush(Attacking attacking, float speed, int from, int to)
        {
            attacking.attacks[0].GetComponent<Attack>().animationTriggers = new[]
            {
                new AnimationTrigger { frame = from, type = TriggerType.SetPhysicForce, vector3Value = new Vector3(speed, 0f) },
                new AnimationTrigger { frame = to, type = TriggerType.SetPhysicForce, vector3Value = Vector3.zero },
            };
            return attacking;
        }

        /// <summary>A state that plays a clip and then goes to another state of the machine.</summary>
        public static WaitExactTimeAndChangeState Prepare(NpcCombatFSM machine, string name, string clip, float time, Component next)
        {
            var prepare = State<WaitExactTimeAndChangeState>(machine, name);
            prepare.timeToWait = time;
            prepare.animationName = clip;
            prepare.stateMachine = machine;
            prepare.stateToGo = next.gameObject;
            return prepare;
        }

        /// <summary>A sound as the prefab serialises one: its event name, and an empty asset event.</summary>
        public static AudioEventDescriptor Sound(string name)
        {
            return new AudioEventDescriptor { soundEvent = name, soundAssetEvent = new AK.Wwise.Event() };
        }

        /// <summary>
        /// Places a built enemy under the scene's "NpcGroup", named apart from the others there,
        /// and has the scene's "EnterCombat" cause put it in combat as the scene starts.
        /// </summary>
        public static NpcFSM Place(GameObject body, Vector3 position)
        {
            var group = GameObject.Find("NpcGroup").transform;
            if (group.Find(body.name)) body.name += group.childCount;
            body.GetComponent<GameCharacter>().characterName = body.name;
            body.transform.position = position;
            body.transform.SetParent(group);
            var causeAndEffect = GameObject.Find("EnterCombat").GetComponent<CauseAndEffect>();
            var toCombat = causeAndEffect.gameObject.AddComponent<EffectGameCharacterToCombat>();
            toCombat.characterName = body.name;
            causeAndEffect.effects = causeAndEffect.effects.Append(toCombat).ToArray();
            return body.GetComponentInChildren<NpcFSM>();
        }

        /// <summary>Registers the body as the prefab the enemy pools copy (an asset: it never wakes itself).</summary>
        public static GameObject Prefab(GameObject body)
        {
            EngineLoop.AddResource("Combat/" + body.name, body);
            return body;
        }
    }
}
